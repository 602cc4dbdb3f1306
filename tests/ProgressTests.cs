using System.Collections.Generic;
using System.Linq;
using MeldeLia;
using Privador;
using Privador.UI;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    public class ProgressTests : GameTest
    {
        public ProgressTests()
        {
            PrivadorGPGS.ClearRecords();
            PlayerPrefs.SetInt("TutorialDone", 1);
            PlayerPrefs.SetString("SpecialMoveInfo", "1_1");
        }

        // Waits in half seconds (at most 30 s) until the log shows the text `times` times.
        private void WaitFor(string text, int times = 1)
        {
            for (int i = 0; i < 60 && Log.Split(text).Length <= times; i++)
            {
                Play("wait 0.5");
            }
        }

        // The menu (shown), then Arcade (the arena strip swiped `drags` times) and the fight: player 1
        // lands `hits` light blows and knocks player 2 out with the debug key in two rounds. Returns as
        // the fight is won; the result screen comes a little later.
        private void WinArcadeFight(int drags = 0, int hits = 0)
        {
            StartToMainMenu();
            Play("screen\nclick Arcade\nwait 1");
            for (int i = 0; i < drags; i++)
            {
                Play("drag LevelSelection -600\nwait 0.5");
            }
            UnityEngine.Random.InitState(7);
            Play("click Fight\nwait 11\ntap");
            WinRounds(hits);
        }

        // Two rounds won by knock-outs, each after its "FIGHT!" (a knock-out's finisher prompt runs out).
        private void WinRounds(int hits = 0)
        {
            int fights = Log.Split("YOU WON THE FIGHT!").Length - 1;
            int rounds = Log.Split("] FIGHT!").Length - 1;
            WaitFor("] FIGHT!", rounds + 1);
            for (int i = 0; i < hits; i++)
            {
                Play("wait 1\ntap\nwait 0.5");
            }
            Play("key D\nwait 0.1\nkey D");
            WaitFor("] FIGHT!", rounds + 2);
            Play("key D\nwait 0.1\nkey D");
            WaitFor("YOU WON THE FIGHT!", fights + 1);
        }

        private string ResultScreen()
        {
            for (int i = 0; i < 20 && UIScreenManager.Instance.currentScreen != UIEnums.UIScreenID.GameOver; i++)
            {
                Play("wait 0.5");
            }
            return Play("wait 0.5\nscreen");
        }

        private static string Texts(string name)
        {
            return string.Join(" ", Object.FindObjectsOfType<Text>().Where(t => t.name == name).Select(t => t.text));
        }

        [Fact]
        public void MenuShowsServerQuestAndWinInItsArenaCompletesItWithRewardAndMessage()
        {
            PlayerPrefs.SetString("UnlockedLevels", "1_1_1");
            WinArcadeFight(drags: 2);
            string shown = Play("screen");

            Assert.Contains("text Text: Win an arcade fight as Akira against Monty in the Boxing Zone.", Log);
            Assert.Contains("scene: BoxingRing", shown);
            Assert.Contains("text QuestText: QUEST COMPLETED\nWin an arcade fight as Akira against Monty in the Boxing Zone.", shown);
            Assert.Equal(300, PlayerPrefs.GetInt("TotalCoins"));
            Animator panel = GameObject.Find("QuestComplete").GetComponent<Animator>();
            Assert.True(panel.GetBool("IsOpen"));
            Play("wait 3");
            Assert.False(panel.GetBool("IsOpen"));
            // The result screen's win coins come after the quest's.
            ResultScreen();
            Assert.Equal(400, PlayerPrefs.GetInt("TotalCoins"));

            // A finished quest pays once: the next win brings the win's coins only.
            Play("click Restart\nwait 5.5\ntap");
            WinRounds();
            ResultScreen();
            Assert.Equal(2, PlayerPrefs.GetInt("ArcadeWon"));
            Assert.Equal(500, PlayerPrefs.GetInt("TotalCoins"));
        }

        [Fact]
        public void WithoutTheServerTheMenuShowsNoQuest()
        {
            string proxy = System.Environment.GetEnvironmentVariable("http_proxy");
            System.Environment.SetEnvironmentVariable("http_proxy", "http://127.0.0.1:1/");
            try
            {
                StartToMainMenu();
                Play("wait 1");
            }
            finally
            {
                System.Environment.SetEnvironmentVariable("http_proxy", proxy);
            }
            Assert.Contains("There is no quest data Available...", Log);
            Assert.DoesNotContain("Display Quest Called", Log);

            // With the server up, a quest manager whose quest id was never set has no quest either.
            QuestManager unset = GameHostProgram.Build.Add<QuestManager>("UnsetQuests", null);
            Play("wait 1");
            Assert.False(unset.IsQuestDataAvailable);
        }

        [Fact]
        public void ArcadeWinPostsContestCountButElsewhereLeavesTheQuest()
        {
            WinArcadeFight();
            string shown = ResultScreen();

            Assert.Contains("text ResultText: YOU WON", shown);
            Assert.Contains(new KeyValuePair<string, long>("CgkIcontest0001", 1), PrivadorGPGS.PostedScores);
            Assert.Contains("Location In correct...", Log);
            Assert.Equal(300, PlayerPrefs.GetInt("TotalCoins"));
        }

        [Fact]
        public void FightXPFillsBarsGainsLevelsSavedForFighterAndNextFightIsStronger()
        {
            PlayerPrefs.SetString("AkiraAbilities", "00@00_198_200@01_0_400@01_0_400");
            WinArcadeFight(hits: 1);
            ResultScreen();
            Player before = GameManager.Instance.GetPlayer(Privador.GameConsts.Enums.PlayerType.Player1);
            int[] damage = { before.properties.l2Damage, before.properties.h1Damage };

            // 198 + 10 passes the cost 200 by 8: level 1 with 8 of 400, achievement "Moving Up"; the
            // mean level (1 + 1 + 1) / 3 is shown.
            Assert.Equal("01 01 01", Texts("LevelNo"));
            Assert.Equal("8/400 0/400 0/400", Texts("CurrentVal"));
            Assert.Equal(0.02f, GameObject.Find("Attack/Filler").GetComponent<Image>().fillAmount);
            Assert.Equal("01", Texts("PlayerLevel"));
            Assert.Equal("01@01_8_400@01_0_400@01_0_400", PlayerPrefs.GetString("AkiraAbilities"));
            Assert.Equal("00@00_0_200@00_0_200@00_0_200", PlayerPrefs.GetString("JohnyAbilities"));
            Assert.Contains("CgkI_example_ach_09", PrivadorGPGS.UnlockedAchievements);

            Play("click Restart\nwait 2");
            PlayerProperties.PlayerProps after = GameManager.Instance.GetPlayer(Privador.GameConsts.Enums.PlayerType.Player1).properties;
            Assert.Equal(new[] { 7, 10 }, damage);
            Assert.Equal(new[] { 8, 11 }, new[] { after.l2Damage, after.h1Damage });

            // A gain that fills in one step shows on the result screen as it is saved.
            Play("wait 3.5\ntap");
            WinRounds(hits: 1);
            ResultScreen();
            Assert.Equal("18/400 0/400 0/400", Texts("CurrentVal"));
            Assert.Equal("01@01_18_400@01_0_400@01_0_400", PlayerPrefs.GetString("AkiraAbilities"));
        }
    }
}
