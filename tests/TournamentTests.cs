using System.Linq;
using Privador;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Privador.GameConsts.Enums;

namespace Game.Tests
{
    public class TournamentTests : GameTest
    {
        // Seeds coins (and the first arcade fight done), boots into the menu and opens Death Match.
        private string OpenTournament(int coins, bool tutorialDone = true)
        {
            PlayerPrefs.SetInt("TotalCoins", coins);
            PlayerPrefs.SetInt("TutorialDone", tutorialDone ? 1 : 0);
            StartToMainMenu();
            return Play("click DeathMatch\nwait 1\nscreen");
        }

        private static bool FightOn()
        {
            return GameObject.Find("TournamentScreen/Fight").GetComponent<Button>().interactable;
        }

        [Fact]
        public void EntryShowsStatsAndPicksFighterByTappingModel()
        {
            PlayerPrefs.SetString("AkiraAbilities", "03@04_0_200@05_0_200@06_0_200");
            string shown = OpenTournament(500);
            Assert.Contains("screen: Tournament", shown);
            Assert.Contains("text Text: 04\ntext Text: 05\ntext Text: 06", shown);
            Assert.True(FightOn());

            Assert.Contains("Ray hit something Monty", Play("tap Monty"));
            Assert.Equal(Players.Johny, GameManager.Instance.player1);
            Play("tap David");
            Assert.Equal(Players.Akira, GameManager.Instance.player1);
        }

        [Fact]
        public void EntryNeedsFirstArcadeFightAndFiveHundredCoins()
        {
            // Before the first arcade fight: no picking, and the popup leads to the Arcade screen.
            string shown = OpenTournament(499, false) + Play("tap Monty");
            Assert.Contains("text Message: Finish one Arcade fight to enter Death Match.", shown);
            Assert.DoesNotContain("Ray hit", shown);
            Assert.Contains("screen: Arcade", Play("click OK\nwait 1\nscreen"));

            PlayerPrefs.SetInt("TutorialDone", 1);
            Assert.Contains("screen: Tournament", Play("click DeathMatch\nwait 1\nscreen"));
            Assert.False(FightOn());
        }

        [Fact]
        public void FightTakesCoinsDrawsArenasAndOpponents()
        {
            // Every arena bought: opening Arcade makes them available.
            PlayerPrefs.SetString("UnlockedLevels", "1_1_1");
            PlayerPrefs.SetInt("TotalCoins", 600);
            PlayerPrefs.SetInt("TutorialDone", 1);
            StartToMainMenu();
            string shown = Play("click Arcade\nwait 1\nclick DeathMatch\nwait 1\ntap Monty\nclick Fight\nwait 1\nscreen");
            Assert.Contains("scene: Loading", shown);
            Assert.Equal(100, PlayerPrefs.GetInt("TotalCoins"));
            Assert.Equal(GameType.Tournament, GameManager.Instance.gameType);
            var arenas = GameManager.Instance.tournamentLocations;
            Assert.Equal(Scenes.BoxingRing, arenas[2]);
            Assert.Equal(new[] { Scenes.BasketBall, Scenes.Dockyard }, arenas.Take(2).OrderBy(a => a));

            Play("wait 5");
            Assert.Equal(arenas[0], GameManager.Instance.GetCurrentScene());
            var fixture = GameManager.Instance.deathMatchFixture;
            Assert.Equal(3, fixture.Count);
            Assert.DoesNotContain(Players.Johny, fixture.Keys);
            Assert.Equal(new[] { DMPlayerUI.PlayerState.Active, DMPlayerUI.PlayerState.InActive, DMPlayerUI.PlayerState.InActive }, fixture.Values);
        }
    }
}
