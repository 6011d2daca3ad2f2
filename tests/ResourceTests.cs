/*
 * Drives the real game through a TestPlayer to check that the shipped resources load. One test
 * scripts taps and waits through menus, dialogs, a failed level and a won boss level, checking
 * after each step that the printed screen names the expected images, prefabs and texts. The other
 * loads every level listed in the world data and spawns each of its waves. Both end by requiring
 * Resources.missing to be empty and no "Error" in what the game printed.
 */
using System;
using UnityEngine;
using Xunit;
using game;
using game.level;

namespace Tests
{
    // The shipped resources: every screen finds what it loads, every level in the world list loads and spawns.
    public class ResourceTests
    {
        private static GameMode Mode(TestPlayer p)
        {
            // The player's Main object is cast to main to reach the GameMode, which the tests use
            // to jump straight to levels and dialogs.
            return ((main)p.player.Main).gameMode;
        }

        // Runs the script, then checks that the screen shows each of the names.
        private static void Step(TestPlayer p, string script, params string[] shown)
        {
            // The trailing screen command prints the current screen, and Run returns only what
            // this script printed, so names left from earlier steps cannot satisfy the check.
            string screen = p.Run(script + "\nscreen");
            foreach (string name in shown)
                Assert.Contains(name, screen);
        }

        [Fact]
        public void StartingAndOpeningEveryScreenAndDialogFindsEveryResource()
        {
            using (TestPlayer p = new TestPlayer(true))
            {
                GameMode mode = Mode(p);
                // Taps are screen coordinates; each step's waits let transitions finish before the
                // screen is printed.
                Step(p, "wait 4", "mainmenu/logo.tga", "text \"PLAY\"");
                Step(p, "tap 160 190\nwait 3", "introcomic/intro_comic_p.prefab");
                Step(p, "wait 10\ntap 250 60\nwait 6", "levelselect/planet_001.tga", "text \"1\"");
                Step(p, "tap 60 455\nwait 1", "text \"1200\"", "text \"X2\"");
                Step(p, "tap 160 90\nwait 1\ntap 260 455\nwait 1", "text \"40\"", "text \"COINS\"");
                Step(p, "tap 225 170\nwait 1", "text \"9000\"");
                Step(p, "tap 160 90\nwait 1\ntap 160 90\nwait 1\ntap 45 336\nwait 2", "text \"LEVEL 1\"", "text \"HELP\"");
                Step(p, "tap 95 125\nwait 1", "help/help_move.tga", "text \"OK\"");
                Step(p, "tap 160 50\nwait 1\ntap 160 210\nwait 2", "monster_r_p", "arrow_left.tga", "pause_icon.tga");
                Step(p, "tap 294 455\nwait 2", "text \"RETRY\"", "music_on.tga");
                Step(p, "tap 235 100\nwait 1", "help/help_move.tga");
                Step(p, "tap 160 50\nwait 1\ntap 160 325\nwait 1", "heart.tga");
                // The rate-me dialog is opened directly instead of by a tap, then checked after
                // two seconds of waiting.
                mode.ShowRateMeDialog();
                Step(p, "wait 2", "rateme/title.tga", "text \"YES\"");

                // rate-me closed, level 3 drops fire on a player who does nothing: save-me, buy a starcake, the shop, the fail screen
                mode.PlayLevel(mode.user.GetLevelData(1, false, 2), 1, false, 2, true);
                // The 60-second wait lets the level run on with no input until the end screen
                // shows.
                Step(p, "tap 225 165\nwait 3\ntap 130 104\nwait 60", "text \"END\"", "bar_marker.tga");
                Step(p, "tap 160 180\nwait 1", "text \"SHOP\"");
                Step(p, "tap 95 160\nwait 1", "text \"CLOSE\"");
                Step(p, "tap 160 90\nwait 1\ntap 160 105\nwait 8", "text \"TRY AGAIN!\"", "text \"MENU\"");

                // a boss beaten at once ends level 8 with the win screen
                mode.PlayLevel(mode.user.GetLevelData(1, false, 7), 1, false, 7, true);
                mode.BossDefeatedAtEndOfLevel();
                Step(p, "wait 12", "endoflevel/star_p.prefab", "text \"LEVEL 8\"", "text \"NEXT\"");
                Step(p, "tap 225 120\nwait 3", "levelselect/slot_boss.tga");

                // Checked once after all steps, so a missing resource on any screen visited above
                // fails the test.
                Assert.Empty(Resources.missing);
                Assert.DoesNotContain("Error", p.Output);
            }
        }

        [Fact]
        public void EveryLevelInTheWorldListLoadsAndSpawnsThroughThePools()
        {
            using (TestPlayer p = new TestPlayer())
            {
                GameMode mode = Mode(p);
                WorldManager worlds = new WorldManager();
                Assert.True(worlds.Load("data/worlds"));
                for (int world = 1; world <= WorldManager.NUM_WORLDS; world++)
                    foreach (bool bonus in new[] { false, true })
                    {
                        // Each world lists NUM_LEVELS normal levels and exactly two bonus levels.
                        Assert.Equal(bonus ? 2 : WorldManager.NUM_LEVELS, worlds.NumLevels(world, bonus));
                        for (int i = 0; i < worlds.NumLevels(world, bonus); i++)
                        {
                            string path = worlds.GetLevelPath(world, bonus, i);
                            Level level = new Level();
                            // First loaded on its own; after its spawns start, its total length
                            // must lie between 55 and 150.
                            Assert.True(level.Load(path));
                            level.StartSpawns(0);
                            Assert.InRange(level.totalLength, 55f, 150f);

                            // Then played through GameMode: each wave named on a "wave " line of
                            // the level text (the name follows those five characters) spawns until
                            // NextSpawn returns true, and its spawns are disposed before the next
                            // wave.
                            mode.PlayLevel(mode.user.GetLevelData(world, bonus, i), world, bonus, i, true);
                            foreach (string line in ((TextAsset)Resources.Load("data/" + path)).text.Split('\n'))
                                if (line.StartsWith("wave "))
                                {
                                    Wave wave = mode.GetWave(line.Substring(5).Trim());
                                    wave.StartSpawns();
                                    while (!wave.NextSpawn(mode, 0))
                                    {
                                    }
                                    mode.DisposeLevelSpawns();
                                }
                            // Leaving the level mode and waiting three seconds lets the game
                            // settle before the next level starts.
                            mode.OnLevelModeLeave();
                            p.player.Wait(3);
                        }
                    }

                Assert.Empty(Resources.missing);
                Assert.DoesNotContain("Error", p.Output);
            }
        }
    }
}
