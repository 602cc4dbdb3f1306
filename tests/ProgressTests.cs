using MeldeLia;
using Privador;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class ProgressTests : GameTest
    {
        private const string KnockOut = "key D\nwait 0.1\nkey D\nwait 8.5\n";

        public ProgressTests()
        {
            PrivadorGPGS.ClearRecords();
            PlayerPrefs.SetInt("TutorialDone", 1);
        }

        // From the menu through Arcade into the arena (after `arenaDrags` swipes of the strip) and
        // its intro, then three knockouts by player 1; returns what the GameOver screen shows.
        private string WinArcadeFight(int arenaDrags = 0)
        {
            StartToMainMenu();
            Play("click Arcade\nwait 1");
            for (int i = 0; i < arenaDrags; i++)
            {
                Play("drag LevelSelection -600\nwait 0.5");
            }
            UnityEngine.Random.InitState(7);
            Play("click Fight\nwait 11\ntap\nwait 1.8");
            return Play(KnockOut + KnockOut + KnockOut + "wait 1\nscreen");
        }

        [Fact]
        public void ArcadeWinPostsContestCount()
        {
            string shown = WinArcadeFight();
            Assert.Contains("text ResultText: YOU WON", shown);
            Assert.Contains(new System.Collections.Generic.KeyValuePair<string, long>("CgkIcontest0001", 1), PrivadorGPGS.PostedScores);
        }
    }
}
