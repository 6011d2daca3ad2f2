/*
 * Plays levels through TestPlayer, mostly levels the test writes itself: Play writes a level file
 * and a copy of worlds.txt that points world 1's first level at it, loads that world list, starts
 * the level and deletes both files. Checks read the screen dump, with Score pulling the top bar's
 * number at (160, 2, 455), Hearts counting heart images and Count counting lines by name prefix.
 * Time moves only through wait commands, taps or single Frame calls, so every expected moment is
 * game time from the level's start. A lane's GUI x less 160 is its world x: lane 1 at GUI 70 is
 * −90.
 */
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

namespace Tests
{
    // Playing a level as a user does: taps on the mouths (GUI x 70/130/190/250, z 104) and the move arrows (55,26)/(265,26).
    // Test levels list their spawn lines in the order they fall: slots, beats to the next line, type; one beat is a second.
    public class LevelTests
    {
        /// <summary>
        /// The first run as a user makes it: Start, three taps to skip the intro comic, Play on the
        /// level select, slot 1 at 45,336 and the card's Play at 160,210.
        /// </summary>
        private const string FIRST_RUN = "wait 4\ntap 160 190\nwait 3\ntap 160 240\nwait 1\ntap 160 240\nwait 1\ntap 160 240\nwait 10\ntap 250 60\nwait 6\ntap 45 336\nwait 2\ntap 160 210";

        private static GameMode Mode(TestPlayer p)
        {
            return ((main)p.player.Main).gameMode;
        }

        // Plays a level of the test's own in world 1's first slot, as a retry does (no level card); the first line falls at 1 s.
        private static GameMode Play(TestPlayer p, int speed, params string[] lines)
        {
            // The lines are reversed before they are written, so the caller's falling order ends
            // up with the last line first in the file; each call also fixes bpm 60, so one beat is
            // one second.
            return Play(p, "bpm 60\nspeed " + speed + "\nwave a\n" + string.Join("\n", lines.Reverse()) + "\nendwave\n");
        }

        private static GameMode Play(TestPlayer p, string waves)
        {
            GameMode mode = Mode(p);
            string data = Path.Combine(Resources.folder, "data");
            string level = Path.Combine(data, "levels", "test_level.txt");
            string worlds = Path.Combine(data, "test_worlds.txt");
            // Every test level gets the same in, auto and out patterns after its waves.
            File.WriteAllText(level, waves + "pattern in\na\nendpattern\npattern auto 0\na 1\nendpattern\npattern out\nendpattern\n");
            // Only world 1's first level path is swapped, so the rest of the world list stays as
            // shipped.
            File.WriteAllText(worlds, File.ReadAllText(Path.Combine(data, "worlds.txt")).Replace("levels/w1_l1.txt", "levels/test_level.txt"));
            // Both files are deleted once the level has started, or after a failed Load, so
            // nothing is left in the Resources folder; the level must therefore be fully read
            // during Load and PlayLevel.
            try
            {
                Assert.True(mode.worldMgr.Load("data/test_worlds"));
                mode.PlayLevel(mode.user.GetLevelData(1, false, 0), 1, false, 0, true);
            }
            finally
            {
                File.Delete(level);
                File.Delete(worlds);
            }
            return mode;
        }

        private static string Screen(TestPlayer p)
        {
            return string.Join("\n", p.player.Screen());
        }

        private static int Count(string screen, string name)
        {
            // Unlike FlowTests' Count, this is a plain prefix match, so "food_candy" counts every
            // candy type at once.
            return screen.Split('\n').Count(line => line.StartsWith(name));
        }

        private static int Hearts(TestPlayer p)
        {
            return Count(Screen(p), "models/gui/interface/common/heart.tga (");
        }

        // The top bar's score.
        private static string Score(TestPlayer p)
        {
            // If no number sits at that spot the match fails and the result is an empty string,
            // not "0".
            return Regex.Match(Screen(p), "text \"(\\d+)\" \\(160\\.0, 2\\.0, 455\\.0\\)").Groups[1].Value;
        }

        private static string Taps(int n, int x, string wait)
        {
            // Taps(4, 190, "0.1") gives four taps on lane 3, each followed by 0.1 seconds.
            return string.Concat(Enumerable.Repeat("tap " + x + " 104\nwait " + wait + "\n", n));
        }

        [Fact]
        public void LevelOneTeachesBlockedMovesHoldsTheGameForAMoveAndHintsBubbleAndPiggy()
        {
            using (TestPlayer p = new TestPlayer())
            {
                p.Run(FIRST_RUN + "\nwait 5\ntap 265 26\nwait 1");
                // The right arrow at 265,26 moves the red face one lane right, to lane 1 at x −90.
                Assert.Contains("monster_r_p(Clone) (-90.0, 0.0, 64.0)", Screen(p));

                p.Run("wait 14");
                string held = Screen(p);
                Assert.Contains("text \"MATCH THE COLORS!\"", held);
                p.Run("wait 2");
                // An identical dump two seconds later shows the game held still while the hint
                // waits for a move.
                Assert.Equal(held, Screen(p));

                p.Run("tap 265 26\nwait 1");
                string moved = Screen(p);
                // The move releases the hold: the red face goes on to lane 2 at −30 and the hint
                // closes.
                Assert.Contains("monster_r_p(Clone) (-30.0, 0.0, 64.0)", moved);
                Assert.DoesNotContain("MATCH THE COLORS!", moved);

                p.Run("wait 5");
                Assert.Contains("text \"MATCH THE COLORS!\"", Screen(p));
                p.Run("tap 55 26\nwait 15");
                Assert.Contains("text \"TAP TO BUBBLE THE FIRE!\"", Screen(p));
                // Bubbling lane 3 answers the fire hint, and the level then moves on to the piggy
                // hint with all three hearts kept.
                p.Run("tap 190 104\nwait 12");
                Assert.Contains("text \"BUBBLE THE PIGGY!\"", Screen(p));
                Assert.Equal(3, Hearts(p));
            }
        }

        [Fact]
        public void CandyOfTheMouthsColourScoresAndAWrongColourCostsHeartsRoundedUp()
        {
            using (TestPlayer p = new TestPlayer())
            {
                Play(p, 300, "1234 5", "4123 3", "1--- 3 LARGE", "--1- 3 LARGE");
                int frames = 1;
                // The loop stops at the first frame where the score reads 400, four matching
                // candies at 100 each, or after 90 frames.
                for (; frames < 90 && Score(p) != "400"; frames++)
                    p.player.Frame();
                p.player.Frame();
                // a mouth that eats bounces down and back up
                string z = Regex.Match(Screen(p), "monster_r_p\\(Clone\\) \\(-90\\.0, 0\\.0, ([0-9.]+)\\)").Groups[1].Value;
                Assert.InRange(float.Parse(z, CultureInfo.InvariantCulture), 54f, 63.9f);
                // Waits whatever remains of three seconds after the frames just run, so the later
                // waits fall at the same game times however long the loop took.
                p.player.Wait(3 - frames * Player.GamePlayer.FRAME);
                Assert.Equal("400", Score(p));

                // faces one lane right: the yellow one wraps to the left end and the next row lines up
                p.Run("tap 265 26\nwait 5");
                Assert.Equal("800", Score(p));
                Assert.Contains("monster_y_p(Clone) (-90.0, 0.0, 64.0)", Screen(p));

                p.Run("wait 3");
                Assert.Equal(3, Hearts(p));
                // The wrong-colour LARGE candies cost one heart here and add nothing to the score.
                p.Run("wait 3");
                Assert.Equal(2, Hearts(p));
                Assert.Equal("800", Score(p));
            }
        }

        [Fact]
        public void BubblesKillFireFreeAMacaroonRevealAGhostCrackABombAndBreakAPiggyForCoins()
        {
            using (TestPlayer p = new TestPlayer())
            {
                GameMode mode = Play(p, 150, "-1-- 3 FIRE", "1--- 3 FOODFIRE", "-1-- 3 GHOST", "--1- 3 BOMB", "---1 5 STAR");
                // The fire falls in lane 2, so the tap at GUI 130 bubbles it.
                p.Run("wait 2\ntap 130 104\nwait 1");
                Assert.Equal(0, Count(Screen(p), "enemy_firecore_p"));

                // Bubbling the burning macaroon in lane 1 puts out its fire; the freed macaroon
                // then scores, taking the score to 200.
                p.Run("wait 2.1\ntap 70 104\nwait 0.7");
                Assert.Equal(0, Count(Screen(p), "enemy_firecore_mac_p"));
                p.Run("wait 1.5");
                Assert.Equal("200", Score(p));

                p.Run("wait 0.7\ntap 130 104\nwait 0.7");
                string ghost = Screen(p);
                Assert.Equal(0, Count(ghost, "enemy_paperbag_p"));
                Assert.Contains("paper_bag_burst_p", ghost);
                // Bubbling the ghost bursts its paper bag and shows a candy beneath it in lane 2
                // at x −30.
                Assert.Matches("food_candy_._p\\(Clone\\) \\(-30\\.0", ghost);

                // Four quick bubbles leave the bomb in place; a fifth clears it.
                p.Run("wait 2.5\n" + Taps(4, 190, "0.1") + "wait 0.4");
                Assert.Equal(1, Count(Screen(p), "enemy_bomb_p"));
                p.Run("tap 190 104\nwait 0.5");
                Assert.Equal(0, Count(Screen(p), "enemy_bomb_p"));

                int coins = mode.user.GetCoins();
                // Twenty bubbles break the piggy in lane 4 and give 20 coins, with no heart lost
                // along the way.
                p.Run("wait 1\n" + Taps(20, 250, "0.15") + "wait 0.5");
                Assert.Equal(0, Count(Screen(p), "prop_piggy_p(Clone)"));
                Assert.Equal(coins + 20, mode.user.GetCoins());
                Assert.Equal(3, Hearts(p));
            }
        }

        [Fact]
        public void ACandyFallingOntoABubbledOneMergesIfSameColourElseMakesABomb()
        {
            using (TestPlayer p = new TestPlayer())
            {
                Play(p, 150, "1--- 1", "12-- 1", "-1-- 5");
                // Lane 1's red candy is bubbled before the second red falls on it; lane 2's
                // colour-2 candy is bubbled before the third line's colour-1 candy lands, which
                // makes the bomb at x −30.
                p.Run("wait 2.2\ntap 70 104\nwait 1\ntap 130 104\nwait 1.5");
                Assert.Equal("300", Score(p));
                Assert.Contains("enemy_bomb_p(Clone) (-30.0", Screen(p));

                // the bomb falls into the green mouth and scores nothing
                p.Run("wait 1.5");
                Assert.Equal(0, Count(Screen(p), "enemy_bomb_p"));
                Assert.Equal("300", Score(p));
            }
        }

        [Fact]
        public void ALevelPlayedToTheEndShowsItsStarsAndCoinsAndUnlocksTheNextSlot()
        {
            using (TestPlayer p = new TestPlayer())
            {
                // Faces start as 1, 2, 3, 4, so the two LARGE candies land in mouths of the wrong
                // colour and only lane 3's candy matches; the level ends with 2 stars and one
                // coin.
                GameMode mode = Play(p, 300, "2--- 1 LARGE", "-1-- 1 LARGE", "--3- 1");
                int coins = mode.user.GetCoins();
                p.Run("wait 5");
                string end = Screen(p);
                Assert.Contains("text \"LEVEL 1\"", end);
                Assert.Contains("text \"NEXT\"", end);
                Assert.Equal(2, mode.user.GetLevelData(1, false, 0).bestStars);
                Assert.Equal(coins + 1, mode.user.GetCoins());

                // NEXT at 225,120 goes back to the level select, where slot 2 at (96.6, 375.9) is
                // drawn open with no lock image at y 1.
                p.Run("wait 12\ntap 225 120\nwait 4");
                string select = Screen(p);
                Assert.Equal(2, Count(select, "models/gui/interface/levelselect/slot_star.tga"));
                Assert.Contains("models/gui/interface/levelselect/slot.tga (96.6, 0.0, 375.9)", select);
                Assert.DoesNotContain("models/gui/interface/levelselect/slot_lock.tga (96.6, 1.0, 375.9)", select);
            }
        }

        [Fact]
        public void LosingAllHeartsOffersSaveMeOnceAndAStarcakeRefillsThem()
        {
            using (TestPlayer p = new TestPlayer())
            {
                GameMode mode = Play(p, 150, "1--- 3 FIRE", "1--- 3 FIRE");
                // The starcake is added after the level has started, so the first loss can be
                // saved by it.
                mode.user.AddStarcakes(1);
                p.Run("wait 4");
                Assert.Contains("text \"END\"", Screen(p));
                Assert.Equal(0, Hearts(p));

                // Save me at 160,180 spends the starcake and refills three hearts.
                p.Run("wait 3\ntap 160 180\nwait 1");
                Assert.Equal(3, Hearts(p));
                Assert.Equal(0, mode.user.GetStarCakes());

                // The second loss skips Save me and goes straight to the fail screen with RETRY
                // and MENU.
                p.Run("wait 4");
                string fail = Screen(p);
                Assert.DoesNotContain("text \"END\"", fail);
                Assert.Contains("text \"RETRY\"", fail);
                Assert.Contains("text \"MENU\"", fail);
            }
        }

        [Fact]
        public void PauseHoldsTheLevelThenResumesRetriesOrLeavesToTheLevelSelect()
        {
            using (TestPlayer p = new TestPlayer())
            {
                GameMode mode = Play(p, 150, "1--- 1", "-2-- 1", "--3- 1", "---4 5");
                p.Run("wait 2\ntap 294 455\nwait 1");
                string paused = Screen(p);
                Assert.Contains("text \"RETRY\"", paused);
                p.Run("wait 2");
                // Two seconds paused leave the dump unchanged, so the level is held.
                Assert.Equal(paused, Screen(p));

                // Resume is at 160,325; the first candy then lands and scores 100.
                p.Run("tap 160 325\nwait 1.5");
                Assert.Equal("100", Score(p));

                // Retry at 160,255 restarts from nothing: the score is back to 0 and no candy is
                // on screen until the first line falls again.
                p.Run("tap 294 455\nwait 1\ntap 160 255\nwait 0.5");
                Assert.Equal("0", Score(p));
                Assert.Equal(0, Count(Screen(p), "food_candy"));
                p.Run("wait 3");
                Assert.Equal("100", Score(p));

                // Menu at 160,185 leaves for world 1's level select, with no faces or candies left
                // over.
                p.Run("tap 294 455\nwait 1\ntap 160 185\nwait 3");
                string select = Screen(p);
                Assert.Contains("models/gui/interface/levelselect/planet_001.tga", select);
                Assert.DoesNotContain("monster_r_p", select);
                Assert.DoesNotContain("food_candy", select);

                // the level select shows the switches as the pause left them, and one tap flips the music back on
                p.Run("tap 45.1 336.4\nwait 2\ntap 160 210\nwait 3\ntap 294 455\nwait 1\ntap 60 100\ntap 120 100\ntap 160 185\nwait 3");
                select = Screen(p);
                Assert.Contains("sound_off.tga (30.0", select);
                Assert.Contains("music_off.tga (290.0", select);
                p.Run("tap 290 30\nwait 1");
                Assert.Contains("music_on.tga (290.0", Screen(p));
                Assert.True(mode.user.IsMusicOn());
            }
        }

        [Fact]
        public void TheBossOpensAndClosesItsDoorAndTheLevelEndsWhenItIsBeaten()
        {
            using (TestPlayer p = new TestPlayer())
            {
                GameMode mode = Play(p, 163, "--1- 1 BOSS EASY_1");
                p.Run("wait 2");
                Animation boss = GameObject.Find("enemy_boss_p(Clone)").GetComponent<Animation>();
                bool opened = false, closed = false;

                // bubble each fire that comes down, and the boss (GUI x 190) once its door has opened and closed
                for (int i = 0; i < 600 && !Screen(p).Contains("text \"NEXT\""); i++)
                {
                    opened |= boss.IsPlaying("boss_door_open");
                    closed |= boss.IsPlaying("boss_door_close");
                    // Fires sit at world y 50; only those below z 400 are considered, and the
                    // lowest is bubbled first, its world x plus 160 giving the GUI x to tap.
                    Match fire = Regex.Matches(Screen(p), "enemy_firecore_p\\(Clone\\) \\(([-0-9.]+), 50\\.0, ([0-9]+)")
                        .Where(m => int.Parse(m.Groups[2].Value) < 400).OrderBy(m => int.Parse(m.Groups[2].Value)).FirstOrDefault();
                    if (fire != null)
                        p.player.Tap(float.Parse(fire.Groups[1].Value, CultureInfo.InvariantCulture) + 160, 104);
                    else if (opened && closed)
                        p.player.Tap(190, 104);
                    else
                        p.Run("wait 0.06");
                }
                Assert.True(opened && closed);
                Assert.Contains("text \"NEXT\"", Screen(p));
                Assert.True(mode.user.GetLevelData(1, false, 0).completed);
            }
        }

        [Fact]
        public void ASpawnerBrokenAfterTheLastSpawnStillSendsItsWaveBeforeTheLevelEnds()
        {
            using (TestPlayer p = new TestPlayer())
            {
                Play(p, "bpm 60\nspeed 300\nwave a\n--1- 1 SPAWNER rain\nendwave\nwave rain\n1234 1\nendwave\n");
                // Twenty-two bubbles on lane 3 break the spawner; the rain wave it names still
                // drops its "1234" line into matching mouths for 400.
                p.Run("wait 2\n" + Taps(22, 190, "0.1") + "wait 9");
                Assert.Equal("400", Score(p));
            }
        }

        [Fact]
        public void AMacaroonOnFireIsWrongFoodEvenInItsOwnColoursMouth()
        {
            using (TestPlayer p = new TestPlayer())
            {
                Play(p, 150, "1--- 5 FOODFIRE");
                p.Run("wait 3.5");
                // The burning macaroon falls into lane 1's mouth of its own colour, yet the mouth
                // plays the fire-eating prefab and the score stays at 0.
                Assert.Contains("monster_eat_fire.prefab (-90.0", Screen(p));
                Assert.Equal("0", Score(p));
            }
        }

        [Fact]
        public void AtMostFiveBubblesFlyAtOnce()
        {
            using (TestPlayer p = new TestPlayer())
            {
                // The empty first line spawns nothing and leaves five seconds before anything
                // falls, so lane 1 is clear for the taps.
                Play(p, 150, "---- 5", "1--- 1");
                // Eight taps with no time between them ask for eight bubbles at once.
                p.Run(Taps(8, 70, "0"));
                Assert.Equal(game.entities.Bubble.BUBBLE_MAX_NUM, Count(Screen(p), "Bubble(Clone)"));
            }
        }

        [Fact]
        public void TheFaceMovedOffTheEndWrapsUnderTheOthers()
        {
            using (TestPlayer p = new TestPlayer())
            {
                Play(p, 150, "---- 5", "1--- 1");
                p.Run("tap 265 26");
                string moving = Screen(p);
                // While moving, the yellow face, which goes from lane 4 round to lane 1, has a
                // negative y, under the others; red stays at y 0.
                Assert.Matches("monster_y_p\\(Clone\\) \\([-0-9.]+, -[0-9.]+,", moving);
                Assert.Matches("monster_r_p\\(Clone\\) \\([-0-9.]+, 0\\.0,", moving);
                p.Run("wait 0.2");
                Assert.Contains("monster_y_p(Clone) (-90.0, 0.0, 64.0)", Screen(p));
            }
        }

        [Fact]
        public void TheLevelEndsOnlyWhenItsSpawnsAreDoneAndNoEnemyIsLeft()
        {
            using (TestPlayer p = new TestPlayer())
            {
                // At speed 60 the first line falls at 1 s and the second 9 beats later, at 10 s.
                Play(p, 60, "1--- 9", "-2-- 1");
                p.Run("wait 8.5");
                // At 8.5 s no candy is on screen, but the second line has not yet spawned, so the
                // level is not over.
                Assert.Equal(0, Count(Screen(p), "food_candy"));
                Assert.DoesNotContain("NEXT", Screen(p));
                // At 14 s the second line has spawned and there is still no NEXT; it shows by 17.5
                // s.
                p.Run("wait 5.5");
                Assert.DoesNotContain("NEXT", Screen(p));
                p.Run("wait 3.5");
                Assert.Contains("text \"NEXT\"", Screen(p));
            }
        }
    }
}
