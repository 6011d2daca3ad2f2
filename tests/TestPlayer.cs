using System;
using System.IO;
using Player;
using Xunit;

// The engine is static: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    // A started GamePlayer on a fresh temporary data folder, with everything it printed.
    public sealed class TestPlayer : IDisposable
    {
        /// <summary>
        /// A new GUID per instance keeps each test's saved data apart from every other test.
        /// </summary>
        public readonly string dataDir = Path.Combine(Path.GetTempPath(), "munchy-" + Guid.NewGuid().ToString("N"));
        private readonly bool _sound;
        private StringWriter _output;

        public GamePlayer player { get; private set; }

        public TestPlayer(bool sound = false)
        {
            _sound = sound;
            Restart();
        }

        public string Output
        {
            get { return _output.ToString(); }
        }

        // Starts the game again on the same data folder, as a new run of the program would.
        public void Restart()
        {
            // A fresh writer means Output holds only this run, while files in dataDir are kept.
            _output = new StringWriter();
            player = new GamePlayer(dataDir, _sound, _output);
            player.Start();
        }

        // Runs script lines and returns what they printed.
        public string Run(string script)
        {
            // Marks where this script's text begins, so earlier output, including what Start
            // printed, is left out.
            int from = _output.GetStringBuilder().Length;
            player.RunScript(new StringReader(script));
            return Output.Substring(from);
        }

        public void Dispose()
        {
            Directory.Delete(dataDir, true);
        }
    }
}
