/*
 * Drives the game through TestPlayer scripts of taps and waits, and checks the text dump of the
 * visible screen for what a user would see from start-up to playing a level. A test either starts
 * fresh, which leads through the intro comic, or goes through Later, which writes progress into
 * the user's save, restarts and runs START so the game opens on the level select. Taps are GUI
 * points, and Tap waits after each so that chained steps see the screen after it has changed. Mode
 * reaches the game mode behind the player, so a test can set up or read the user's data directly.
 */
using System.Linq;
using Xunit;
using game;

namespace Tests
{
    // The start and screen flow as a user goes through it, and the dialog rules it rests on.
    public class FlowTests
    {
        // from the main menu through Start to the next screen (the level select on a later run)
        private const string START = "wait 4\ntap 160 190\nwait 5";
        /// <summary>
        /// GUI points of world 1's level slots 1, 3 and 8, then of the level card's Play and Help,
        /// the help image's OK and the level's pause button; slot 8 is the one the rate-me test
        /// plays as world 1's boss level.
        /// </summary>
        private const string SLOT_1 = "45.1 336.4", SLOT_3 = "160 390", SLOT_8 = "223.4 104.1";
        private const string CARD_PLAY = "160 210", CARD_HELP = "95 125", HELP_OK = "160 50", PAUSE = "294 455";

        private static GameMode Mode(TestPlayer p)
        {
            // The player's main behaviour is cast to main only to reach its game mode; a player
            // whose Main is of another type would throw here.
            return ((main)p.player.Main).gameMode;
        }

        // A user who has played: world 1's first levels completed with these stars; started again, on the level select.
        private static TestPlayer Later(params int[] stars)
        {
            // Levels are indexed from 0, so stars[i] sets level i + 1: Later(3, 2, 1) completes
            // levels 1 to 3 with 3, 2 and 1 best stars.
            TestPlayer p = new TestPlayer();
            User user = Mode(p).user;
            for (int i = 0; i < stars.Length; i++)
            {
                user.GetLevelData(1, false, i).completed = true;
                user.GetLevelData(1, false, i).bestStars = stars[i];
            }
            // After the level data is written, the world's completed state is updated and
            // everything is saved before the restart, so the restarted game reads it from the save
            // rather than from memory.
            user.UpdateWorldCompleted(1);
            user.SaveLevelData();
            user.TriggerPlayedLevelOne();
            // Later(3, 3, 3, 3, 3, 3, 3, 3) completes all eight of world 1's slots, and after this
            // restart START lands on world 2, whose first slot reads 9.
            p.Restart();
            p.Run(START);
            return p;
        }

        private static string Tap(string point)
        {
            // The two-second wait lets each tap's effect play out, so the next tap in a chained
            // script reaches the screen the first one opened.
            return "tap " + point + "\nwait 2\n";
        }

        private static string Screen(TestPlayer p, string script)
        {
            // The result is the whole output of the run, with the screen listing appended last, so
            // a check may also match lines written by the script's earlier steps.
            return p.Run(script + "\nscreen");
        }

        private static int Count(string screen, string name)
        {
            // A line counts only when name is a whole object name, at the line's start or after a
            // slash and followed by a space: "slot_star.tga" matches neither "/star.tga " nor
            // "/slot_star_empty.tga ", so the three star images are counted apart.
            return screen.Split('\n').Count(l => l.StartsWith(name + " ") || l.Contains("/" + name + " "));
        }

        [Fact]
        public void StartsOnTheMainMenuAndItsSwitchesStayFlippedOnTheNextStart()
        {
            using (TestPlayer p = new TestPlayer(true))
            {
                string menu = Screen(p, "wait 4");
                Assert.Contains("mainmenu/logo.tga", menu);
                Assert.Contains("[sound] main_menu", menu);
                Assert.Contains("sound_on.tga", menu);

                // Both switches are flipped with one wait after them, so the dump shows their off
                // images together.
                string flipped = Screen(p, "tap 100 40\ntap 40 40\nwait 1");
                Assert.Contains("sound_off.tga", flipped);
                Assert.Contains("music_off.tga", flipped);

                // The switch states outlive a restart: the next start still shows both off, and
                // the menu prints no [sound] line.
                p.Restart();
                string next = Screen(p, "wait 4");
                Assert.Contains("sound_off.tga", next);
                Assert.Contains("music_off.tga", next);
                Assert.DoesNotContain("[sound]", next);
            }
        }

        [Fact]
        public void FirstStartShowsTheIntroComicThreeTapsSkipItAndPlayOpensWorldOne()
        {
            using (TestPlayer p = new TestPlayer())
            {
                Assert.Contains("introcomic/intro_comic_p.prefab", Screen(p, "wait 4\ntap 160 190\nwait 3"));
                // Play is held until the comic ends or three taps skip it: the third tap, on Play, only skips
                Assert.Contains("introcomic/intro_comic_p.prefab", Screen(p, "tap 160 300\ntap 160 300\n" + Tap("250 60")));

                // A fresh tap on Play after the skip opens world 1's level select, with the first
                // planet, a dot_on image at x 139 and the first slot's label 1.
                string select = Screen(p, "tap 250 60\nwait 6");
                Assert.DoesNotContain("intro_comic", select);
                Assert.Contains("levelselect/planet_001.tga", select);
                Assert.Contains("dot_on.tga (139.0", select);
                Assert.Contains("text \"1\"", select);
            }
        }

        [Fact]
        public void LaterStartGoesStraightToTheLevelSelectOfTheFirstUnfinishedWorld()
        {
            using (TestPlayer p = Later(3, 3, 3, 3, 3, 3, 3, 3))
            {
                // Later has already run START, so an empty script only dumps the screen it opened
                // on.
                string select = Screen(p, "");
                Assert.DoesNotContain("intro_comic", select);
                Assert.Contains("levelselect/planet_002.tga", select);
                Assert.Contains("text \"9\"", select);
            }
        }

        [Fact]
        public void ArrowsAndAFlickChangeWorldAndALockedWorldShowsItsLock()
        {
            using (TestPlayer p = Later(3, 3, 3, 3, 3, 3, 3, 3))
            {
                // From world 2 the right arrow at 298,240 shows world 3, still locked, and no slot
                // images are drawn for it.
                string locked = Screen(p, Tap("298 240"));
                Assert.Contains("planet_003.tga", locked);
                Assert.Contains("planet_lock.tga", locked);
                Assert.DoesNotContain("levelselect/slot", locked);

                // A drag from x 160 to 240 in one pass counts as a flick, and it moves back to
                // world 2, whose slots are open again and start at 9.
                string open = Screen(p, "down 160 240\nmove 200 240\nup 240 240\nwait 2");
                Assert.Contains("planet_002.tga", open);
                Assert.DoesNotContain("planet_lock.tga", open);
                Assert.Contains("text \"9\"", open);

                Assert.Contains("planet_001.tga", Screen(p, Tap("22 240")));
            }
        }

        [Fact]
        public void LevelSlotsShowTheUsersStarsAndLocks()
        {
            using (TestPlayer p = Later(3, 2, 1))
            {
                string select = Screen(p, "");
                // Three completed slots give 3 + 2 + 1 filled stars; the empty-star and lock
                // counts are written as sums of 6 each.
                Assert.Equal(3 + 2 + 1, Count(select, "slot_star.tga"));
                Assert.Equal(1 + 2 + 3, Count(select, "slot_star_empty.tga"));
                Assert.Equal(4 + 2, Count(select, "slot_lock.tga"));
            }
        }

        [Fact]
        public void TopBarCoinsOpenTheCoinStoreAndStarcakesTheStoreAndBothClose()
        {
            using (TestPlayer p = Later(3))
            {
                // Each tap at 160,90 closes the dialog open at that moment; the coin store is told
                // apart by its "9000" label and the store by its "COINS" label.
                Assert.Contains("text \"9000\"", Screen(p, Tap("60 455")));
                Assert.DoesNotContain("text \"9000\"", Screen(p, Tap("160 90")));
                Assert.Contains("text \"COINS\"", Screen(p, Tap("260 455")));
                Assert.DoesNotContain("text \"COINS\"", Screen(p, Tap("160 90")));
            }
        }

        [Fact]
        public void RateMeOpensOnlyWhenWorldOnesBossLevelIsFirstCompleted()
        {
            using (TestPlayer p = Later(3, 3, 3, 3, 3, 3, 3))
            {
                GameMode mode = Mode(p);
                // boss beaten: the level end's Next, then world 1's boss leaves and the level select moves to world 2
                string beatBoss = Tap(SLOT_8) + Tap(CARD_PLAY), next = "wait 16\n" + Tap("225 120") + "wait 12";
                // Slot 8 is started through its card, and BossDefeatedAtEndOfLevel is called
                // directly so the level ends with the boss beaten without the fight being played.
                p.Run(beatBoss);
                mode.BossDefeatedAtEndOfLevel();
                Assert.Contains("rateme/title.tga", Screen(p, next));
                string yes = Screen(p, Tap("95 165"));
                Assert.Contains("[url] market://", yes);
                Assert.DoesNotContain("rateme/title.tga", yes);

                // The left arrow first goes back to world 1 so slot 8 is on screen; this second
                // win is not the first, so no dialog shows and the boss slot is drawn.
                p.Run(Tap("22 240") + beatBoss);
                mode.BossDefeatedAtEndOfLevel();
                string again = Screen(p, next);
                Assert.Contains("slot_boss.tga", again);
                Assert.DoesNotContain("rateme/title.tga", again);

                // The dialog is opened directly to reach its No button at 225,165, which closes it
                // without any [url] line.
                mode.ShowRateMeDialog();
                string no = Screen(p, "wait 2\n" + Tap("225 165"));
                Assert.DoesNotContain("rateme/title.tga", no);
                Assert.DoesNotContain("[url]", no);
            }
        }

        [Fact]
        public void LevelSlotOpensTheLevelCardWithItsBestStarsAndPlayStartsTheLevel()
        {
            using (TestPlayer p = Later(3, 2))
            {
                // Slot 2 of world 1 sits at 96.6,375.9; its card shows after the extra
                // three-second wait.
                p.Run(Tap("96.6 375.9"));
                string card = Screen(p, "wait 3");
                Assert.Contains("text \"LEVEL 2\" (160.0, 1.0, 355.0)", card);
                // Count matches only images named exactly star.tga, so the level select's
                // slot_star images behind the card do not add to the two stars.
                Assert.Equal(2, Count(card, "star.tga"));
                Assert.DoesNotContain("star.tga (220.0", card);
                // the level waits behind its card
                Assert.DoesNotContain("food_", card);

                // Only after the card's Play does the level appear, its food objects in the dump
                // and the card's PLAY label gone.
                string level = Screen(p, Tap(CARD_PLAY) + "wait 3");
                Assert.DoesNotContain("text \"PLAY\"", level);
                Assert.Contains("food_", level);
            }
        }

        [Fact]
        public void BothBackButtonsOfTheLevelCardReturnToTheLevelSelect()
        {
            using (TestPlayer p = Later(3))
            {
                // Each pass reopens level 1's card first, so both back points, 225,125 and
                // 275,375, are tried from the same state and must leave the select with no level
                // objects and slot 2's label.
                foreach (string back in new[] { "225 125", "275 375" })
                {
                    p.Run(Tap(SLOT_1));
                    string select = Screen(p, Tap(back) + "wait 2");
                    Assert.DoesNotContain("text \"PLAY\"", select);
                    Assert.DoesNotContain("monster_r_p", select);
                    Assert.Contains("levelselect/planet_001.tga", select);
                    Assert.Contains("text \"2\"", select);
                }
            }
        }

        [Fact]
        public void CardAndPauseHelpShowTheLevelsHelpImageAndOkClosesIt()
        {
            using (TestPlayer p = Later(3, 3))
            {
                p.Run(Tap(SLOT_3));
                // Level 3's card Help opens help_fire, and OK brings back the card with its HELP
                // label.
                Assert.Contains("help/help_fire.tga", Screen(p, Tap(CARD_HELP)));
                string card = Screen(p, Tap(HELP_OK));
                Assert.DoesNotContain("help_fire.tga", card);
                Assert.Contains("text \"HELP\"", card);

                // In a running level the same image opens from the pause menu's help point at
                // 235,100, and OK returns to the pause menu with RETRY.
                Assert.Contains("help/help_fire.tga", Screen(p, Tap(CARD_PLAY) + Tap(PAUSE) + Tap("235 100")));
                string pause = Screen(p, Tap(HELP_OK));
                Assert.DoesNotContain("help_fire.tga", pause);
                Assert.Contains("text \"RETRY\"", pause);
            }
        }

        [Fact]
        public void SaveMeWithoutStarcakesOpensTheBuyDialogAndTheBoughtStarcakeSavesTheLevel()
        {
            using (TestPlayer p = Later(3, 3))
            {
                GameMode mode = Mode(p);
                // The user is given the price of one starcake in coins, so the shop's buy can go
                // through once.
                mode.user.AddCoins(User.COST_STARCAKE);
                // Left untouched for 40 seconds, level 3 reaches the END dialog that offers Save
                // me.
                Assert.Contains("text \"END\"", Screen(p, Tap(SLOT_3) + Tap(CARD_PLAY) + "wait 40"));

                // Save me at 160,180 with no starcakes opens the shop instead, and its buy point
                // at 160,245 turns the coins into one starcake and closes it.
                Assert.Contains("text \"SHOP\"", Screen(p, Tap("160 180")));
                Assert.DoesNotContain("text \"SHOP\"", Screen(p, Tap("160 245")));
                Assert.Equal(1, mode.user.GetStarCakes());
                Assert.Equal(0, mode.user.GetCoins());

                // The same Save me point, now with a starcake, restores three hearts and uses the
                // starcake up.
                string saved = Screen(p, Tap("160 180"));
                Assert.DoesNotContain("text \"END\"", saved);
                Assert.Equal(3, Count(saved, "heart.tga"));
                Assert.Equal(0, mode.user.GetStarCakes());
            }
        }

        [Fact]
        public void TheTopDialogTakesTouchesAndAClosedOneNoLongerDoes()
        {
            using (TestPlayer p = Later(3, 3))
            {
                // store, then its coin store on top: both have a buy button at 160,370, over level 3's slot
                p.Run(Tap("260 455") + Tap("225 170"));
                Assert.Contains("OnBuyCoins1Click", p.Run(Tap("160 370")));
                // Closing the coin store leaves the store on top, so the same point now reaches
                // the store's starcake buy and not the closed coin store's.
                string store = p.Run(Tap("160 90") + Tap("160 370"));
                Assert.Contains("OnBuyStarcakes1Click", store);
                Assert.DoesNotContain("OnBuyCoins1Click", store);

                // With both dialogs closed the point falls through to level 3's slot underneath
                // and opens its card.
                string card = Screen(p, Tap("160 90") + Tap("160 370"));
                Assert.DoesNotContain("OnBuy", card);
                Assert.Contains("text \"LEVEL 3\"", card);
            }
        }

        [Fact]
        public void TheLevelCardTakesTouchesBeforeTheTopBarAndHelpBeforeTheCard()
        {
            using (TestPlayer p = Later(3))
            {
                p.Run(Tap(SLOT_1) + Tap(CARD_HELP));
                // The help image takes the Play tap, OK closes it, and then the card takes the
                // pause point over the top bar, so neither the level nor its pause menu opens.
                string held = Screen(p, Tap(CARD_PLAY) + Tap(HELP_OK) + Tap(PAUSE) + "wait 3");
                Assert.Contains("text \"PLAY\"", held);
                Assert.DoesNotContain("text \"RETRY\"", held);
                Assert.DoesNotContain("food_", held);
            }
        }

        [Fact]
        public void ADoubleTapOnALevelSlotOpensOneCard()
        {
            using (TestPlayer p = Later(3))
            {
                // The two taps are 0.2 seconds apart, within the card's opening; if a second card
                // opened, the one-card flow through Play and pause would not lead to RETRY.
                string pause = Screen(p, "tap " + SLOT_1 + "\nwait 0.2\n" + Tap(SLOT_1) + Tap(CARD_PLAY) + Tap(PAUSE));
                Assert.Contains("text \"RETRY\"", pause);
                // Output holds the whole player log, so any exception written during the double
                // tap fails the test.
                Assert.DoesNotContain("Exception", p.Output);
            }
        }
    }
}
