/*
 * Exercises the sound manager, the timed-action scheduler, the user save files and the
 * interface-line tokenizer against the static engine. Each test gets a reset engine whose printed
 * output is captured in a StringWriter, and a fresh temporary folder set as the persistent data
 * path; Dispose undoes both. Sound tests write their WAV clips into that folder through
 * NewSFXManager. They then advance simulated time frame by frame with Wait, which calls the tested
 * Update after each step, and Playing reads which clips are still sounding.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using game;
using io;
using sfx;
using sfx.playback;
using update;

namespace Tests
{
    public class LibraryTests : IDisposable
    {
        private readonly StringWriter _out = new StringWriter();
        /// <summary>
        /// Unique for each test instance, so save files written by one test are not read by
        /// another; Dispose deletes it recursively.
        /// </summary>
        private readonly string _dir = Path.Combine(Path.GetTempPath(), "librarytests-" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// Captured before any test changes it, so Dispose can restore the folder that
        /// NewSFXManager redirects to the temp directory.
        /// </summary>
        private readonly string _resources = Resources.folder;

        public LibraryTests()
        {
            // The engine is static and shared, so it is reset before each test; its printed output
            // goes to _out, where tests look for lines such as the [sound] log.
            Engine.Reset();
            Engine.output = _out;
            Engine.sound = true;
            Directory.CreateDirectory(_dir);
            Application.persistentDataPath = _dir;
        }

        public void Dispose()
        {
            Engine.output = Console.Out;
            Engine.sound = false;
            Resources.folder = _resources;
            Directory.Delete(_dir, true);
        }

        // a sound manager over silent one-second sounds, with the main camera it plays at
        private SFXManager NewSFXManager()
        {
            // Clips are looked up under Resources.folder, so it is pointed at the temp folder, and
            // the three clips below are written there as .wav files at their resource paths.
            Resources.folder = _dir;
            foreach (string clip in new[] { "sfx/fireball_hit", "sfx/bomb_hit", "music/level_gameplay" })
            {
                Directory.CreateDirectory(Path.GetDirectoryName(Path.Combine(_dir, clip)));
                using (BinaryWriter w = new BinaryWriter(File.Create(Path.Combine(_dir, clip + ".wav"))))
                {
                    w.Write("RIFF".ToCharArray()); w.Write(36); w.Write("WAVEfmt ".ToCharArray());
                    w.Write(16); w.Write((short)1); w.Write((short)1); w.Write(8000); w.Write(8000); w.Write((short)1); w.Write((short)8);
                    w.Write("data".ToCharArray()); w.Write(8000);
                }
            }
            new GameObject("Main Camera").AddComponent<Camera>();
            return new SFXManager();
        }

        /// <summary>
        /// Runs about seconds / FRAME steps, give or take one from float accumulation, advancing
        /// the clock before each update call.
        /// </summary>
        private static void Wait(float seconds, Action update)
        {
            for (float t = 0; t < seconds; t += Player.GamePlayer.FRAME)
            {
                Time.Advance(Player.GamePlayer.FRAME);
                update();
            }
        }

        private string[] Playing()
        {
            // Sorted by name so assertions do not depend on the order channels were started;
            // sources that stopped or finished are filtered out.
            return Engine.playingSources.Where(s => s.isPlaying).Select(s => s.clip.name).OrderBy(n => n).ToArray();
        }

        [Fact]
        public void SoundPlaysABanksEventAndFreesItsChannelWhenItEnds()
        {
            SFXManager m = NewSFXManager();
            Channel c = m.PlayBank("FireHit", null);
            Assert.Contains("[sound] fireball_hit", _out.ToString());

            // The clip lasts one second. At 0.5 s the first channel is still busy, so a second
            // play takes another channel. At 1.1 s the first sound has ended and its freed channel
            // is handed out again, while the second, started at 0.5 s, is still playing.
            Wait(0.5f, m.Update);
            Assert.NotSame(c, m.PlayBank("FireHit", null));
            Wait(0.6f, m.Update);
            Assert.Same(c, m.PlayBank("FireHit", null));
        }

        [Fact]
        public void SoundStopsEveryChannelOfAnEvent()
        {
            SFXManager m = NewSFXManager();
            m.PlayBank("FireHit", null);
            m.PlayBank("BombHit", null);
            m.PlayBank("FireHit", null);

            // One call on the event stops both FireHit channels, leaving only the bomb.
            m.Stop(m.FindEvent("FireHit", null));
            Assert.Equal(new[] { "bomb_hit" }, Playing());
        }

        [Fact]
        public void SoundOffPlaysOnlyMusic()
        {
            SFXManager m = NewSFXManager();
            m.soundOn = false;
            // With effects off, PlayBank returns null for an effect but still starts music.
            Assert.Null(m.PlayBank("FireHit", null));
            Assert.NotNull(m.PlayBank("LevelMusic", null));
            Assert.Equal(new[] { "level_gameplay" }, Playing());
        }

        [Fact]
        public void TimedActionsRunOnceInTimeOrderUnlessTheirCategoryIsStopped()
        {
            UpdateManager m = new UpdateManager();
            List<string> ran = new List<string>();
            int cat = UpdateManager.GetUniqueCat();
            // Added out of time order: a, due at 0.1 s, runs before b at 0.2 s, and b and c, both
            // due at 0.2 s, are expected in the order they were added. Only the category of
            // "stopped" is cancelled, so c still runs under its own unique category; the
            // one-second wait and the exact list show that each action runs once.
            m.AddTimedAction(new TimedAction(new Action<string>(ran.Add), "b"), 0.2f);
            m.AddTimedAction(new TimedAction(new Action<string>(ran.Add), "a"), 0.1f);
            m.AddTimedAction(new TimedAction(new Action<string>(ran.Add), "stopped"), 0.1f, cat);
            m.AddTimedAction(new TimedAction(new Action<string>(ran.Add), "c"), 0.2f, UpdateManager.GetUniqueCat());
            m.StopTimedActions(cat);

            Wait(1f, m.Update);
            Assert.Equal(new[] { "a", "b", "c" }, ran);
        }

        [Fact]
        public void UserSavesAndLoadsItsTwoFiles()
        {
            User u = new User();
            u.NewUser();
            u.AddCoins(7);
            // Level data is written by SaveLevelData and coins by SaveUserData, so both calls are
            // needed before Load reads the two files back.
            u.GetLevelData(2, false, 3).NewScore(3);
            u.SaveUserData();
            u.SaveLevelData();

            User loaded = new User();
            loaded.NewUser();
            loaded.Load();
            Assert.Equal(7, loaded.GetCoins());
            Assert.Equal(3, loaded.GetLevelData(2, false, 3).bestStars);
        }

        [Fact]
        public void UserFallsBackToTheBackupFile()
        {
            User u = new User();
            u.NewUser();
            u.AddCoins(5);
            u.SaveUserData();
            u.AddCoins(2);
            u.SaveUserData();
            // The second save leaves the earlier one, with 5 coins, as the backup. Corrupting the
            // main file makes Load fall back to it, so the 2 coins added afterwards are lost.
            File.WriteAllText(IOManager.path + "userData.txt", "broken");

            User loaded = new User();
            loaded.NewUser();
            loaded.Load();
            Assert.Equal(5, loaded.GetCoins());
        }

        [Theory]
        [InlineData("1 models/gui/a.tga 10,1,10 // a comment", "1|models/gui/a.tga|10,1,10")]
        [InlineData("chars \"a b//c\" end", "chars|a b//c|end")]
        [InlineData("", "")]
        [InlineData("   // only a comment", "")]
        public void InterfaceLinesAreTokenized(string line, string tokens)
        {
            // A doubled '/' starts a comment, while a single one stays inside a token, as in
            // models/gui/a.tga; '"' quotes text, keeping its spaces and slashes as one token. An
            // empty or comment-only line is expected as one empty token, because splitting "" on
            // '|' yields a single empty string.
            Assert.Equal(tokens.Split('|'), IOManager.TokenizeText(line, '/', '"'));
        }
    }
}
