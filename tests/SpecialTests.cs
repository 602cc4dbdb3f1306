/*
 * Plays arcade fights through Play scripts and checks the special-move meter and its quick-time
 * buttons, the AI's own special move, the rage achievements, knock-out finishers, power-ups and
 * the first-fight tutorial. Most tests start from StartFight; the tutorial test starts from the
 * main menu itself, because StartFight marks the tutorial done. Tests read the screen text Play
 * returns, player prefs and game singletons. The constructor clears the recorded achievements and
 * scores so that the list asserts see only the current test's records.
 */
using System.Linq;
using MeldeLia;
using Privador;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Privador.GameConsts.Enums;
using static Privador.GameConsts.Enums.PlayerType;
using PlayerStates = Privador.GameConsts.Enums.PlayerStates;

namespace Game.Tests
{
    /// <summary>
    /// Play, StartToMainMenu and Host come from GameTest. xUnit makes a new instance for each Fact,
    /// so the constructor's clearing runs before every test.
    /// </summary>
    public class SpecialTests : GameTest
    {
        public SpecialTests()
        {
            // UnlockedAchievements is compared as a whole list below (Assert.Empty, Assert.Equal),
            // so it has to start empty.
            PrivadorGPGS.ClearRecords();
        }

        // An arcade fight after the tutorial, round 1 on; helpSeen skips the special-move help.
        private string StartFight(bool helpSeen = true)
        {
            // With TutorialDone set, the fight is a normal one and not the tutorial fight.
            PlayerPrefs.SetInt("TutorialDone", 1);
            if (helpSeen)
            {
                // SpecialMoveInfo holds two flags joined by an underscore. The first test shows
                // them going from unset to "1_0" after the meter help and to "1_1" after the
                // button help.
                PlayerPrefs.SetString("SpecialMoveInfo", "1_1");
            }
            StartToMainMenu();
            Play("click Arcade\nwait 1");
            // Seeded after the Arcade screen opens and just before Fight, so the fight draws the
            // same random values in every run.
            UnityEngine.Random.InitState(7);
            // Callers search the returned screen text, as the power-up test does for
            // DoubleXpCount.
            return Play("click Fight\nwait 11\ntap\nwait 1.8\nscreen");
        }

        private static Player Fighter(PlayerType side)
        {
            return GameManager.Instance.GetPlayer(side);
        }

        private static bool InState(PlayerType side, string state)
        {
            return Fighter(side).AnimController.IsInState(state);
        }

        /// <summary>
        /// One click for each of the four QTButton objects that the 1.7 s wait after G leaves on
        /// screen.
        /// </summary>
        private static readonly string Clicks = string.Concat(Enumerable.Repeat("click QTButtonNew(Clone)\n", 4));

        // "key G" (as "SP_Move" does) with the four quick-time buttons clicked once all are up.
        private static readonly string SpecialMove = "key G\nwait 1.7\n" + Clicks;

        [Fact]
        public void HitsFillTheMeterAndTheFullMeterShowsTheButtonWithHelpFirst()
        {
            // With helpSeen false, SpecialMoveInfo stays unset, so both help popups appear in this
            // test.
            StartFight(helpSeen: false);
            // Index 0 is player 1's meter; the fill check against Player1's health below ties the
            // two together.
            Image meter = HUD.Instance.specialMoveButtons[0].progressFiller;

            // Player 1 only stands: the AI's first hit explains the meter with the game paused.
            string shown = Play("wait 2.5\nscreen");
            Assert.Contains("[HudUIDescription] Meter: Special move meter which is under health bar fills whenever you get hit.", shown);
            Assert.Equal(GameManager.GameState.Paused, GameManager.Instance.gameState);
            // The fill is the health lost divided by 100. For example, 188 health left gives (200
            // - 188) / 100 = 0.12.
            Assert.Equal((200 - Fighter(Player1).Health.Health) / 100f, meter.fillAmount, 3);
            // The meter help sets the first flag; the second stays 0 until the button help shows.
            Assert.Equal("1_0", PlayerPrefs.GetString("SpecialMoveInfo"));

            // Half of the health taken fills it: the button, explained once, then its 5 s countdown.
            shown = Play("key Escape\nwait 22\nscreen");
            Assert.Contains("[HudUIDescription] Player1Special: Whenever the special meter fills completely", shown);
            Assert.Equal("1_1", PlayerPrefs.GetString("SpecialMoveInfo"));
            // The meter goes back to zero once the button appears.
            Assert.Equal(0f, meter.fillAmount);
            // One second into the 5 s countdown, the timer reads 04.
            Assert.Contains("text SPTimer: 04", Play("key Escape\nwait 1\nscreen"));
            Play("wait 4.2");
            // After 5.2 s in all, the unclicked button is gone.
            Assert.Null(GameObject.Find("SP_Move"));
        }

        [Fact]
        public void FourQuickTimeClicksMakeTheSpecialMoveAndAMissSendsBothBack()
        {
            StartFight();

            // During the 1.7 s wait the buttons spawn and player 1 waits in SpecialMoveWait.
            Play("key G\nwait 1.7");
            Assert.Equal(4, Object.FindObjectsOfType<QTButton>().Length);
            Assert.Equal(PlayerStates.SpecialMoveWait, Fighter(Player1).CurrentPlayerState);
            // 0.1 s after the fourth click, both animators are in the special-move pair and player
            // 1's state is back to Idle.
            Play(Clicks + "wait 0.1");
            Assert.True(InState(Player1, "SpecialMove1"));
            Assert.True(InState(Player2, "SpecialMoveReceive1"));
            Assert.Equal(PlayerStates.Idle, Fighter(Player1).CurrentPlayerState);
            // A successful special move gives 50 special XP.
            Assert.Equal(50, PlayerXPSystem.Instance.CurrentFightSpecialXP);
            // The move brings the two fighters within 1.11 units of each other.
            Assert.InRange(Vector3.Distance(Fighter(Player1).transform.position, Fighter(Player2).transform.position), 0f, 1.11f);
            // The move takes 30 of Player2's 200 health, leaving 170.
            Assert.Contains("health Player2: 170/200", Play("wait 1.5\nscreen"));

            // Unclicked buttons time out: the first miss sends both back to Idle, once; nobody is hurt.
            int misses = 0;
            // Counts failures only: a success adds 0 and a miss adds 1.
            QTButtonManager.QTEvent count = success => misses += success ? 0 : 1;
            QTButtonManager.QuickTimeOutput += count;
            // QuickTimeOutput is a static event. Removing the handler in finally stops it from
            // counting in later tests even when an assert here fails.
            try
            {
                // G opens a new set of buttons, and nobody clicks them.
                Play("wait 2\nkey G\nwait 2");
                Assert.Equal((PlayerStates.Idle, PlayerStates.Idle), (Fighter(Player1).CurrentPlayerState, Fighter(Player2).CurrentPlayerState));
                // Still 170, so the missed move did no damage.
                Assert.Equal(170, Fighter(Player2).Health.Health);
                // The extra 0.5 s gives any further time-out a chance to be counted; the assert
                // after finally expects exactly one.
                Play("wait 0.5");
            }
            finally
            {
                QTButtonManager.QuickTimeOutput -= count;
            }
            Assert.Equal(1, misses);
            // The round counter reads 1 after one success and one miss.
            Assert.Equal(1, FightManager.Instance.GetCurruntRoundSplMoveCounter());
        }

        [Fact]
        public void FullAiMeterMakesTheAiSpecialMove()
        {
            StartFight();

            // Player 1's combos fill the AI's meter; the AI then starts its move.
            for (int i = 0; i < 30 && !InState(Player2, "SpecialMove1"); i++)
            {
                // At most 30 passes of two taps, about 0.6 s each; the loop stops as soon as the
                // AI is in SpecialMove1.
                Play("tap\nwait 0.2\ntap\nwait 0.4");
            }
            Assert.True(InState(Player2, "SpecialMove1"));
            Assert.True(InState(Player1, "SpecialMoveReceive1"));
            int health = Fighter(Player1).Health.Health;
            Play("wait 1.5");
            // The AI's special move takes 30 health, the same amount player 1's move takes.
            Assert.Equal(health - 30, Fighter(Player1).Health.Health);
            // Special XP stays 0, because the move was the AI's.
            Assert.Equal(0, PlayerXPSystem.Instance.CurrentFightSpecialXP);
        }

        [Fact]
        public void ThreeSpecialMovesInARoundUnlockBothRageAchievements()
        {
            StartFight();

            // After each SpecialMove script, 3.5 s pass so the move can end before the next G.
            Play(SpecialMove + "wait 3.5\n" + SpecialMove + "wait 3.5\n" + SpecialMove + "wait 3.5");
            Assert.Equal(3, FightManager.Instance.GetCurruntRoundSplMoveCounter());
            // No achievement is unlocked while the round is still going.
            Assert.Empty(PrivadorGPGS.UnlockedAchievements);
            // Two D presses end the round by knock-out. Only then do both achievements unlock, in
            // this order.
            Play("key D\nwait 0.1\nkey D\nwait 0.5");
            Assert.Equal(new[] { "CgkI_example_ach_07", "CgkI_example_ach_08" }, PrivadorGPGS.UnlockedAchievements);
        }

        [Fact]
        public void KnockOutEndsTheRoundThroughTheWinnersFinisher()
        {
            StartFight();

            // Player 1's: after the vignette, ten swipes to the right choose its first finisher.
            string shown = Play("key D\nwait 0.1\nkey D\nwait 1.5\nscreen");
            // D twice knocks out the AI. After 1.5 s the swipe prompt is up, the AI is in DeadIdle
            // and the round timer is hidden.
            Assert.NotNull(Object.FindObjectOfType<QTSwipe>());
            Assert.True(InState(Player2, "DeadIdle"));
            Assert.DoesNotContain("RoundTimer", shown);
            shown = Play(string.Concat(Enumerable.Repeat("slide\n", 10)) + "wait 0.1");
            // The round does not end yet, because the finisher plays first.
            Assert.DoesNotContain("ROUND FINISHED!", shown);
            Assert.Equal(PlayerStates.FinisherMove, Fighter(Player1).CurrentPlayerState);
            Assert.True(InState(Player1, "FinisherMove1"));
            Assert.True(InState(Player2, "FinisherReaction1"));
            Assert.Contains("[Gratification] YOU WON", Play("wait 4"));

            // The AI's: its finisher, then the round is lost.
            Play("wait 7\nkey E\nwait 0.1\nkey E\nwait 2");
            Assert.Equal(PlayerStates.FinisherMove, Fighter(Player2).CurrentPlayerState);
            // Player 1's reaction clip follows the FinisherID held in its animator, so the assert
            // does not depend on which finisher the AI chose.
            Assert.True(InState(Player1, "FinisherReaction" + Fighter(Player1).GetComponent<Animator>().GetInteger("FinisherID")));
            Assert.Contains("[Gratification] YOU LOST", Play("wait 4"));
            // The test must end with no error counted by Host.
            Assert.Equal(0, Host.ErrorCount);
        }

        [Fact]
        public void EquippedPowerUpsSpendCountsShowIconsAndTakeEffect()
        {
            // Four counts joined by underscores. The assert below shows the first three spent by
            // HealthBoost, ExtraDamage and SpecialAttack and the last by DoubleXp.
            PlayerPrefs.SetString("PowerUpCount", "1_1_1_1");
            Assert.Contains("text DoubleXpCount: 1", StartFight());
            RectTransform bar = GameObject.Find("Player1Health").transform.Find("Background").GetComponent<RectTransform>();
            float width = bar.sizeDelta.x;

            // Clicking DoubleXp twice equips it and then un-equips it, which returns its count.
            // That gives "0_0_0_1" and no DoubleXp flag.
            Play("click HealthBoost\nclick ExtraDamage\nclick SpecialAttack\nclick DoubleXp\nclick DoubleXp");
            Assert.Equal("0_0_0_1", PlayerPrefs.GetString("PowerUpCount"));
            Assert.Equal(PowerupFlags.HPBooster | PowerupFlags.DamageBooster | PowerupFlags.SpecialAttack, GameManager.Instance.activePowerups);
            // A third click equips it again and its count drops to 0.
            string shown = Play("click DoubleXp\nwait 0.1\nscreen");
            Assert.Contains("text DoubleXpCount: 0", shown);
            // HealthBoost raises player 1 from 200 to 250 health.
            Assert.Contains("health Player1: 250/250", shown);
            // The health bar's background grows 10% wider.
            Assert.Equal(width * 1.1f, bar.sizeDelta.x, 3);
            Assert.All(Object.FindObjectsOfType<PowerUpHolder>(), icon => Assert.True(icon.GetComponent<Image>().enabled));

            // A blow does 7 instead of 6 for 20 XP; once the panel closes the special button is armed.
            Assert.Contains("health Player2: 193/200", Play("tap\nwait 0.5\nscreen"));
            // Attack XP after a single blow is 20 with DoubleXp equipped.
            Assert.Equal(20, PlayerXPSystem.Instance.CurrnetFightAttackXP);
            Assert.Contains("text SPTimer: 2", Play("wait 3\nscreen"));
            Play("click SP_Move");
            Assert.NotNull(Object.FindObjectOfType<QTButtonManager>());
            // Clicking the button uses up the SpecialAttack power-up, so its flag is cleared.
            Assert.False(GameManager.Instance.IsPowerUpEnabled(PowerupFlags.SpecialAttack));
        }

        [Fact]
        public void FirstArcadeFightTeachesEachMoveThenCertifies()
        {
            // TutorialDone is not set here, so this first arcade fight runs the tutorial.
            StartToMainMenu();
            Play("click Arcade\nwait 1");
            UnityEngine.Random.InitState(7);
            string shown = Play("click Fight\nwait 11\ntap\nwait 3\nscreen");
            Assert.Contains("[HudUIDescription] PowerUpPanel: You can equip or un-equip power-ups", shown);
            // The tutorial opponent has 50 health.
            Assert.Contains("health Player2: 50/50", shown);
            Assert.Equal(GameManager.GameState.Paused, GameManager.Instance.gameState);

            // Each message takes no input for the two seconds it pops, even when it follows another.
            Assert.Contains("text TutorialText: Tap anywhere on screen to perform a light attack.", Play("key Escape\nwait 3.5\nscreen"));
            // This flag is up while a message is blocking input.
            Assert.True(GameManager.Instance.IsTutorialMessageBeingDisplayed);
            Play("wait 2");
            // Six lessons: tap, slide, then each done twice and three times. Each one is followed
            // by a 7 s wait.
            string[] lessons = { "tap", "slide", "tap\nwait 0.2\ntap", "slide\nwait 0.1\nslide", "tap\nwait 0.2\ntap\nwait 0.5\ntap", "slide\nwait 0.1\nslide\nwait 0.5\nslide" };
            shown = string.Concat(lessons.Select(moves => Play(moves + "\nwait 7")));
            // Splitting on "SUCCESS!" gives one more piece than the number of matches, so 6 means
            // one success per lesson.
            Assert.Equal(6, shown.Split("SUCCESS!").Length - 1);
            shown = Play("screen");
            Assert.Contains("text TutorialText: Now that you have mastered the art of attacks", shown);
            Assert.Contains("text RoundTimer: 0 : 30", shown);
            // The opponent still has full health, so the lessons dealt it no damage.
            Assert.Contains("health Player2: 50/50", shown);

            // The AI attacks only now; a blow blocked ends the tutorial.
            shown = Play("hold 6\nwait 4");
            Assert.Contains("[Gratification] WELCOME TO REAL FIGHTING!", shown);
            // The tutorial is marked done, its achievement is unlocked and the tutorial flag is
            // off.
            Assert.Equal(1, PlayerPrefs.GetInt("TutorialDone"));
            Assert.Contains("CgkI_example_ach_01", PrivadorGPGS.UnlockedAchievements);
            Assert.False(GameManager.Instance.IsTutorialActive);
        }
    }
}
