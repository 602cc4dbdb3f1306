using System;
using System.IO;
using GameHostProgram;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
    /// <summary>
    /// Each test starts the game afresh the way the host does, with an empty PlayerPrefs folder of
    /// its own, and plays it through typed commands.
    /// </summary>
    public abstract class GameTest : IDisposable
    {
        protected readonly string DataPath;
        private readonly StringWriter _log = new StringWriter();
        private readonly TextWriter _console = Console.Out;

        private static readonly string ServerState = Path.Combine(Path.GetTempPath(), "game-test-server-" + Guid.NewGuid().ToString("N"));

        static GameTest()
        {
            // The tests' requests go to their own server stand-in, whatever proxy the machine has.
            Environment.SetEnvironmentVariable("http_proxy", null);
        }

        protected GameTest()
        {
            DataPath = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
            // Every test is the device's first login of the day.
            GameHost.StartServer(ServerState);
            Directory.CreateDirectory(ServerState);
            File.Delete(Path.Combine(ServerState, "dailyLogins.json"));
            Console.SetOut(_log);
            GameHost.Boot(DataPath);
        }

        /// <summary>
        /// Boots into the main menu: the splash, then its 3 s wait.
        /// </summary>
        protected void StartToMainMenu()
        {
            GameHost.Start();
            Play("wait 4");
            Assert.Equal("MainMenu", Application.loadedLevelName);
        }

        /// <summary>
        /// Runs the commands, one a line; returns what they and the game printed meanwhile.
        /// </summary>
        protected string Play(string commands)
        {
            int start = _log.GetStringBuilder().Length;
            foreach (string line in commands.Split('\n'))
            {
                GameHost.Execute(line, _log);
            }
            return _log.ToString().Substring(start);
        }

        protected string Log
        {
            get { return _log.ToString(); }
        }

        public virtual void Dispose()
        {
            Console.SetOut(_console);
            Host.Reset();
            try
            {
                Directory.Delete(DataPath, true);
            }
            catch (IOException)
            {
            }
        }
    }
}
