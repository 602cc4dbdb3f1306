/*
 * Checks the game's start-up and scene changes: going from the Splash scene to the main menu with
 * the prefs a first run seeds, and which singletons survive a scene reload. The second test keeps
 * references taken before the reload and compares them with the instances after it.
 */
using GameHostProgram;
using Privador;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class StartTests : GameTest
    {
        [Fact]
        public void SplashLeadsToMainMenuWithFirstRunSeeds()
        {
            GameHost.Start();
            Assert.Equal("Splash", Application.loadedLevelName);

            string shown = Play("wait 4\nscreen\nprefs");

            Assert.Contains("screen: MainMenu", shown);
            Assert.Contains("text CoinsText: 200", shown);
            Assert.Contains("pref TotalCoins = 200", shown);
            Assert.Contains("pref PowerUpCount = 1_1_0_0", shown);
            Assert.Contains("pref ArcadePlayed = 0", shown);
        }

        [Fact]
        public void SceneLoadKeepsOnlyManagersMarkedDoNotDestroyOnLoad()
        {
            StartToMainMenu();
            GameManager gameManager = GameManager.Instance;
            Gratification gratification = Gratification.Instance;

            Application.LoadLevel("MainMenu");
            Play("wait 0.1");

            Assert.Same(gameManager, GameManager.Instance);
            // Unity's == operator treats a destroyed object as equal to null, which a plain
            // reference check like Assert.Null would not catch.
            Assert.True(gratification == null);
            Assert.True(Gratification.Instance != null);
            Assert.NotSame(gratification, Gratification.Instance);
        }
    }
}
