using System;
using System.IO;
using Host;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
    /// <summary>
    /// One run of the game through the host, on its own save folder, driven as a player would.
    /// </summary>
    public sealed class Play
    {
        private readonly StringWriter _log = new StringWriter();

        public string SaveDir { get; }
        public GameHost Host { get; }

        public Play(string saveDir = null, bool remote = false)
        {
            SaveDir = saveDir ?? Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
            Console.SetOut(_log);
            Host = new GameHost(SaveDir, remote);
        }

        /// <summary>
        /// A run with remote loading, the sheet connector answering from the folder (none if it is missing).
        /// </summary>
        public static Play Remote(string sheetsDir)
        {
            Environment.SetEnvironmentVariable("GAME_SHEETS_DIR", sheetsDir);
            try
            {
                return new Play(remote: true);
            }
            finally
            {
                Environment.SetEnvironmentVariable("GAME_SHEETS_DIR", null);
            }
        }

        /// <summary>
        /// Debug.Log lines printed so far.
        /// </summary>
        public string Log { get { return _log.ToString(); } }

        /// <summary>
        /// Runs the commands, then returns what `show` prints.
        /// </summary>
        public string Do(params string[] commands)
        {
            foreach (string command in commands)
            {
                Assert.True(Host.Execute(command), command);
            }
            return Host.Show();
        }

        /// <summary>
        /// Quits (saves are written) and starts a new run on the same save folder.
        /// </summary>
        public Play Restart()
        {
            Host.Execute("quit");
            return new Play(SaveDir);
        }

        /// <summary>
        /// The save file's text, as written so far.
        /// </summary>
        public string SaveText { get { return File.ReadAllText(Path.Combine(SaveDir, "PlayerPrefs.json")); } }
    }
}
