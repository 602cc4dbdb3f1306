/*
 * Plays the Death Match mode through Play scripts. It covers the entry screen's rules and fighter
 * picking, paying the entry coins, the draw of arenas and opponents, the fixture screen, and
 * winning or losing matches up to the tournament's end. OpenTournament only reaches the entry
 * screen. EnterTournament seeds prefs and the random generator and then presses Fight. PlayMatch
 * plays one match from the fixture through two knock-outs. Frame and Arrow read fixture colours,
 * which the tests compare with the three colour constants.
 */
using System.Collections.Generic;
using System.Linq;
using MeldeLia;
using Privador;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Privador.GameConsts.Enums;

namespace Game.Tests
{
    public class TournamentTests : GameTest
    {
        /// <summary>
        /// Frame colours: Active marks the next opponent, Inactive the later ones and Defeated the
        /// beaten ones, as the fixture asserts show.
        /// </summary>
        private static readonly Color Active = new Color(10f / 255f, 151f / 255f, 145f / 255f);
        private static readonly Color Inactive = new Color(108f / 255f, 108f / 255f, 108f / 255f);
        private static readonly Color Defeated = new Color(212f / 255f, 0f, 0f);

        public TournamentTests()
        {
            // PostedScores and UnlockedAchievements are checked as exact lists, so each test
            // starts with them cleared.
            PrivadorGPGS.ClearRecords();
        }

        // Seeds coins (and the first arcade fight done), boots into the menu and opens Death Match.
        private string OpenTournament(int coins, bool tutorialDone = true)
        {
            PlayerPrefs.SetInt("TotalCoins", coins);
            // With tutorialDone false, Death Match stays locked behind its popup.
            PlayerPrefs.SetInt("TutorialDone", tutorialDone ? 1 : 0);
            StartToMainMenu();
            return Play("click DeathMatch\nwait 1\nscreen");
        }

        private static bool FightOn()
        {
            return GameObject.Find("TournamentScreen/Fight").GetComponent<Button>().interactable;
        }

        // Death Match entered with 600 coins and every arena bought (opening Arcade makes them available).
        private string EnterTournament(string pick = "")
        {
            PlayerPrefs.SetString("UnlockedLevels", "1_1_1");
            // 600 coins covers the 500 entry fee and leaves 100.
            PlayerPrefs.SetInt("TotalCoins", 600);
            PlayerPrefs.SetInt("TutorialDone", 1);
            // Both special-move help flags are set, so no help popup pauses the matches.
            PlayerPrefs.SetString("SpecialMoveInfo", "1_1");
            StartToMainMenu();
            // Seeded before Fight is clicked, so the arenas and opponents are drawn the same way
            // in every run.
            UnityEngine.Random.InitState(3);
            // pick is either a tap line ending in a newline, such as "tap Monty\n", or empty to
            // keep the default fighter.
            return Play("click Arcade\nwait 1\nclick DeathMatch\nwait 1\n" + pick + "click Fight\nwait 1\nscreen");
        }

        // Continue on the fixture, the intro skipped, then two rounds won (D) or lost (E) by knock-out.
        private string PlayMatch(string key)
        {
            // A knock-out ends the round through the finisher: player 1's swipe prompt runs out, the AI's is shorter.
            string ko = "key " + key + "\nwait 0.1\nkey " + key + "\nwait " + (key == "D" ? "21" : "12.5") + "\n";
            // Continue, 5.5 s to load, a tap, then the ko script twice for two rounds and 3 s for
            // the result. The returned text holds both the screen dump and the prefs dump.
            return Play("click Continue\nwait 5.5\ntap\nwait 1.8\n" + ko + ko + "wait 3\nscreen\nprefs");
        }

        private static Transform Slot(int i)
        {
            // Fixture slots are numbered from 1, Opponent1 to Opponent3.
            return GameObject.Find("Opponent" + i).transform;
        }

        private static Color Frame(int i)
        {
            return Slot(i).Find("Frame").GetComponent<Image>().color;
        }

        private static Color Arrow(int i)
        {
            return GameObject.Find("Arrow" + i).GetComponent<Image>().color;
        }

        [Fact]
        public void EntryShowsStatsAndPicksFighterByTappingModel()
        {
            // The entry screen's three stat texts show 04, 05 and 06 taken from this pref.
            PlayerPrefs.SetString("AkiraAbilities", "03@04_0_200@05_0_200@06_0_200");
            string shown = OpenTournament(500);
            Assert.Contains("screen: Tournament", shown);
            Assert.Contains("text Text: 04\ntext Text: 05\ntext Text: 06", shown);
            Assert.True(FightOn());

            // Tapping a model raycasts onto it. Monty picks Johny and David picks Akira.
            Assert.Contains("Ray hit something Monty", Play("tap Monty"));
            Assert.Equal(Players.Johny, GameManager.Instance.player1);
            Play("tap David");
            Assert.Equal(Players.Akira, GameManager.Instance.player1);
        }

        [Fact]
        public void EntryNeedsFirstArcadeFightAndFiveHundredCoins()
        {
            // Before the first arcade fight: no picking nor fighting, even with the coins, and the
            // popup leads to the Arcade screen.
            string shown = OpenTournament(500, false) + Play("tap Monty");
            // One string holds both results: the popup text and the absence of a raycast from the
            // tap.
            Assert.Contains("text Message: Finish one Arcade fight to enter Death Match.", shown);
            Assert.DoesNotContain("Ray hit", shown);
            Assert.False(FightOn());
            Assert.Contains("screen: Arcade", Play("click OK\nwait 1\nscreen"));

            // With the first fight done but one coin short of 500, the screen opens but Fight
            // stays off.
            PlayerPrefs.SetInt("TutorialDone", 1);
            PlayerPrefs.SetInt("TotalCoins", 499);
            Assert.Contains("screen: Tournament", Play("click DeathMatch\nwait 1\nscreen"));
            Assert.False(FightOn());
        }

        [Fact]
        public void FightTakesCoinsDrawsArenasAndOpponents()
        {
            string shown = EnterTournament("tap Monty\n");
            Assert.Contains("scene: Loading", shown);
            // 500 of the 600 coins are taken.
            Assert.Equal(100, PlayerPrefs.GetInt("TotalCoins"));
            Assert.Equal(GameType.Tournament, GameManager.Instance.gameType);
            var arenas = GameManager.Instance.tournamentLocations;
            // The boxing ring comes third. The first two are BasketBall and Dockyard in either
            // order, which is why they are compared after sorting.
            Assert.Equal(Scenes.BoxingRing, arenas[2]);
            Assert.Equal(new[] { Scenes.BasketBall, Scenes.Dockyard }, arenas.Take(2).OrderBy(a => a));

            Play("wait 5");
            // The first match takes place in the first arena drawn.
            Assert.Equal(arenas[0], GameManager.Instance.GetCurrentScene());
            Assert.Equal(3, GameManager.Instance.deathMatchFixture.Count);
            // Three opponents, none of them Johny, the fighter picked by tapping Monty.
            Assert.DoesNotContain(Players.Johny, GameManager.Instance.deathMatchFixture.Keys);
        }

        [Fact]
        public void FixtureShowsOpponentsAndContinueStartsFirstMatch()
        {
            EnterTournament();
            Assert.Contains("screen: TournametFixure", Play("wait 5\nscreen"));
            Players[] opponents = GameManager.Instance.deathMatchFixture.Keys.ToArray();
            for (int i = 0; i < 3; i++)
            {
                // Slot i + 1 shows opponent i's name and an icon whose sprite is named after that
                // opponent.
                Assert.Equal(opponents[i].ToString(), Slot(i + 1).Find("P_name").GetComponent<Text>().text);
                Assert.Equal(opponents[i].ToString(), Slot(i + 1).Find("P_Icon").GetComponent<Image>().sprite.name);
            }
            Assert.Equal(new[] { Active, Inactive, Inactive }, new[] { Frame(1), Frame(2), Frame(3) });
            // Arrow 1 is white before any match is played.
            Assert.Equal(Color.white, Arrow(1));
            Assert.Null(GameObject.Find("YouWonTxt"));

            Assert.Contains("screen: HUD", Play("click Continue\nwait 1\nscreen"));
            // The first opponent in the fixture is the one spawned as Player2.
            Assert.Equal(opponents[0] + "(Clone)", GameManager.Instance.GetPlayerGO(PlayerType.Player2).name);
        }

        [Fact]
        public void WonMatchesGoOnInNextArenasToTournamentWin()
        {
            EnterTournament();
            Scenes[] arenas = GameManager.Instance.tournamentLocations.ToArray();
            Play("wait 5");
            Players[] opponents = GameManager.Instance.deathMatchFixture.Keys.ToArray();
            string shown = PlayMatch("D");
            Assert.Contains("text ResultText: MATCH WON", shown);
            Assert.Contains("text ForFeitText: Forfeit", shown);
            // Winning one match raises the coins from 100 to 350.
            Assert.Contains("pref TotalCoins = 350", shown);
            Assert.Contains("pref TournamentPlayed = 1", shown);
            Assert.Contains("pref TournamentWon = 1", shown);
            // Both score IDs get 1 posted after the first match won.
            Assert.Contains(new KeyValuePair<string, long>("CgkI_example_lb_03", 1), PrivadorGPGS.PostedScores);
            Assert.Contains(new KeyValuePair<string, long>("CgkI_example_lb_04", 1), PrivadorGPGS.PostedScores);
            Assert.Contains("CgkI_example_ach_02", PrivadorGPGS.UnlockedAchievements);

            // The next match: the fixture in the next arena, the first opponent beaten.
            Assert.Contains("screen: TournametFixure", Play("click ContinueButton\nwait 6\nscreen"));
            Assert.Equal(arenas[1], GameManager.Instance.GetCurrentScene());
            // After one win, the first frame turns Defeated and the second Active, arrow 1 turns
            // red and arrow 2 white.
            Assert.Equal(new[] { Defeated, Active, Inactive }, new[] { Frame(1), Frame(2), Frame(3) });
            Assert.True(Slot(1).Find("DefeatImg").gameObject.activeSelf);
            Assert.Equal((Color.red, Color.white), (Arrow(1), Arrow(2)));

            PlayMatch("D");
            // The second match was fought against the second opponent.
            Assert.Equal(opponents[1] + "(Clone)", GameManager.Instance.GetPlayerGO(PlayerType.Player2).name);
            Play("click ContinueButton\nwait 6");
            shown = PlayMatch("D");
            Assert.Equal(arenas[2], GameManager.Instance.GetCurrentScene());
            Assert.Contains("text ResultText: MATCH WON!", shown);
            // The final result screen offers no forfeit.
            Assert.DoesNotContain("ForFeitText", shown);
            Assert.Contains("pref TotalCoins = 1600", shown);
            Assert.Contains("pref TournamentWon = 2", shown);

            // The result screen closes itself (and clears its state) as the fixture opens.
            Assert.Contains("text YouWonTxt: YOU WON THE TOURNAMENT!", Play("click ContinueButton\nwait 1\nscreen"));
            Assert.Null(GameObject.Find("GameOver"));
            // gameOverType is static, so it stays reset after the screen closes.
            Assert.Equal(GameOverState.None, GameOverScreen.gameOverType);
            Assert.Contains("scene: MainMenu", Play("click Continue\nwait 6\nscreen"));
            // Back at the main menu, the fixture, the arenas and the match index are all cleared.
            Assert.Empty(GameManager.Instance.deathMatchFixture);
            Assert.Empty(GameManager.Instance.tournamentLocations);
            Assert.Equal(0, GameManager.Instance.deathMatchCurrentIndex);
            Assert.Equal(0, Host.ErrorCount);
        }

        [Fact]
        public void LostMatchEndsTournamentAndEscapeLeavesAtOnce()
        {
            EnterTournament();
            Play("wait 5");
            string shown = PlayMatch("E");
            Assert.Contains("text ResultText: YOU LOST!", shown);
            // There is no continue after a loss.
            Assert.DoesNotContain("ContinueButtonText", shown);
            // Coins stay at 100, so the entry fee is not given back.
            Assert.Contains("pref TotalCoins = 100", shown);
            Assert.Contains("pref TournamentPlayed = 1", shown);
            Assert.Contains("pref TournamentWon = 0", shown);
            // After a loss, only the first score ID gets a score.
            Assert.Equal(new[] { new KeyValuePair<string, long>("CgkI_example_lb_03", 1) }, PrivadorGPGS.PostedScores);

            // Escape goes to the Loading scene at once and then on to the main menu.
            Assert.Contains("scene: Loading", Play("key Escape\nwait 0.1\nscreen"));
            Assert.Contains("scene: MainMenu", Play("wait 6\nscreen"));
        }
    }
}
