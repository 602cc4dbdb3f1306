/*
 * Drives arcade fights end to end through typed commands and checks the printed screen dumps and
 * live game objects such as the players, the camera manager and the XP system. EnterArena and
 * StartFight are the shared way in, and each test then plays keys, taps, slides, holds and waits
 * from there. Both helpers set the prefs the path needs and seed Unity's random generator just
 * before Fight, and they return what the game printed. The waits are tuned to the intro, round and
 * finisher timings, so changing those timings shifts every later step.
 */
using System.Linq;
using MeldeLia;
using Privador;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Privador.GameConsts.Enums;
using PlayerStates = Privador.GameConsts.Enums.PlayerStates;

namespace Game.Tests
{
    /// <summary>
    /// Each test inherits a fresh boot and its own PlayerPrefs folder from GameTest, so no fight
    /// state carries over between tests.
    /// </summary>
    public class FightTests : GameTest
    {
        public FightTests()
        {
            // Clears the recorded leaderboard posts and unlocked achievements, so the game-over
            // test sees only what this fight posted.
            PrivadorGPGS.ClearRecords();
        }

        // The menu with the tutorial and the special-move help done, then Arcade → Fight → Loading into the Basketball arena.
        private string EnterArena()
        {
            // Marking both as done keeps the tutorial and the special-move help out of the path
            // that the fixed waits below assume.
            PlayerPrefs.SetInt("TutorialDone", 1);
            PlayerPrefs.SetString("SpecialMoveInfo", "1_1");
            StartToMainMenu();
            Play("click Arcade\nwait 1");
            // Seeding right before the Fight click makes later random draws repeat across runs;
            // the exact health and damage values asserted in the tests depend on this.
            UnityEngine.Random.InitState(7);
            // 5.5 s covers the loading into the arena, and the returned dump is taken while the
            // location intro is still running.
            return Play("click Fight\nwait 5.5\nscreen");
        }

        // The intro is skipped by a tap once it may be; round 1 is on after "Round 1" and "FIGHT!".
        private string StartFight()
        {
            EnterArena();
            // 5.5 s more reaches player 1's intro, where a tap is allowed to skip; the 1.8 s after
            // the tap lets both round announcements show.
            return Play("wait 5.5\ntap\nwait 1.8\nscreen");
        }

        private static Player Fighter(PlayerType side)
        {
            return GameManager.Instance.GetPlayer(side);
        }

        [Fact]
        public void FightStartsWithLevelledFightersAndIntroSkippedByTap()
        {
            // Preset abilities for Akira, player 1; the asserts below expect them to give him 260
            // health and light-attack damage 7, while the opponent keeps 200.
            PlayerPrefs.SetString("AkiraAbilities", "02@02_0_800@03_0_1600@01_0_400");
            string shown = EnterArena();

            Assert.Contains("scene: Basketball", shown);
            Assert.Contains("screen: HUD", shown);
            Assert.Contains("health Player1: 260/260", shown);
            Assert.Contains("health Player2: 200/200", shown);
            Assert.Equal(7, Fighter(PlayerType.Player1).properties.l1Damage);
            // Only player 2 is driven by the AI; player 1 follows the test's input.
            Assert.NotNull(Fighter(PlayerType.Player2).GetComponent<AIController>());
            Assert.Null(Fighter(PlayerType.Player1).GetComponent<AIController>());
            Assert.Equal(CameraStates.LocationIntro, CameraManager.Instance.currentCamState);

            // Another 5.5 s moves the camera on to player 1's introduction, which names the
            // fighter and his style and offers the skip.
            shown = Play("wait 5.5\nscreen");
            Assert.Equal(CameraStates.Player1Intro, CameraManager.Instance.currentCamState);
            Assert.Contains("text Name: Akira", shown);
            Assert.Contains("text Val: Mixed Martial Arts", shown);
            Assert.Contains("text TapToSkip: TAP TO SKIP", shown);

            shown = Play("tap\nwait 1.8\nscreen");
            Assert.Equal(CameraStates.Fighting, CameraManager.Instance.currentCamState);
            Assert.True(LevelManager.Instance.LevelIntroDone);
            Assert.DoesNotContain("TapToSkip", shown);
            Assert.Contains("[Gratification] Round 1", shown);
            Assert.Contains("[Gratification] FIGHT!", shown);
            // The pillar between the camera and the fighters is see-through.
            MaterialHolder pillar = GameObject.Find("Pillar").GetComponent<MaterialHolder>();
            // Assert.Same checks that the renderer uses the holder's transparent material itself,
            // not merely an equal one.
            Assert.Same(pillar.transparent, pillar.GetComponent<Renderer>().sharedMaterial);
        }

        [Fact]
        public void RoundsEndByKnockOutOrAtTimeUpWithMarksAndRespawn()
        {
            // Rounds last 30 s, as the timer shows when the fight starts.
            Assert.Contains("text RoundTimer: 0 : 30", StartFight());

            // The knock-out goes through the vignette and the swipe prompt, unanswered for its 10 s.
            string shown = Play("key D\nwait 0.1\nkey D\nwait 16");
            Assert.Contains("[Gratification] ROUND FINISHED!", shown);
            Assert.Contains("[Gratification] YOU WON", shown);
            // After one round won, only the first mark is present; Win3 does not exist yet.
            Assert.NotNull(GameObject.Find("Win1"));
            Assert.Null(GameObject.Find("Win3"));

            // Five seconds later the next round begins, with player 2 back at full health.
            shown = Play("wait 5\nscreen");
            Assert.Contains("[Gratification] Round 2", shown);
            Assert.Contains("health Player2: 200/200", shown);

            // Player 1 only stands: the AI's hits decide round 2 at time-up; the timer turns red and beeps.
            shown = Play("wait 22\nscreen");
            Assert.Contains("text RoundTimer: 0 : 0", shown);
            Color timer = GameObject.Find("RoundTimer").GetComponent<Text>().color;
            // The colour is compared as a tuple of red, green and blue, so alpha is left out.
            Assert.Equal((1f, 0f, 0f), (timer.r, timer.g, timer.b));
            Assert.NotNull(GameObject.Find("AudioTimer"));
            shown = Play("wait 10");
            Assert.Contains("[Gratification] TIME UP!", shown);
            Assert.Contains("[Gratification] YOU LOST", shown);
            // Losing round 2 adds the Win3 mark.
            Assert.NotNull(GameObject.Find("Win3"));
            // With one round won by each side, a third round follows.
            Assert.Contains("[Gratification] Round 3", Play("wait 6"));
        }

        [Fact]
        public void TapsSlidesHoldsAndKeysBecomeAttacksCombosAndBlock()
        {
            StartFight();
            Player p1 = Fighter(PlayerType.Player1);

            // A single tap puts player 1 straight into the attack state with the first light
            // attack.
            Play("tap");
            Assert.Equal(PlayerStates.Atatck, p1.CurrentPlayerState);
            Assert.True(p1.AnimController.IsInState("LightAttack1"));
            // A second tap 0.2 s after the first chains into the second light attack, and the
            // combo counter reads 2.
            string shown = Play("wait 0.2\ntap\nwait 0.8\nscreen");
            Assert.True(p1.AnimController.IsInState("LightAttack2"));
            Assert.Contains("text ComboText1: 2xCOMBO", shown);

            // A slide gives the heavy attack.
            Play("wait 1\nslide");
            Assert.True(p1.AnimController.IsInState("HeavyAttack1"));
            // The release of a held touch, a block, ends the block and is no tap.
            Play("wait 1.2\nhold 1");
            Assert.False(InputManager.Instance.tapped);
            Assert.Equal(PlayerStates.Idle, p1.CurrentPlayerState);

            // Keys L, H and B are the keyboard's light attack, heavy attack and block; each is
            // pressed only after the previous animation has had time to end.
            Play("key L\nwait 0.1");
            Assert.True(p1.AnimController.IsInState("LightAttack1"));
            Play("wait 1\nkey H\nwait 0.1");
            Assert.True(p1.AnimController.IsInState("HeavyAttack1"));
            Play("wait 1.2\nkey B\nwait 0.03");
            Assert.Equal(PlayerStates.Block, p1.CurrentPlayerState);

            // The keypad's plus speeds the fighters' animations up by a half, and it lasts.
            Play("key KeypadPlus\nwait 0.5");
            // A speed of 1.5 is the normal 1 raised by a half; the 0.5 s wait shows that the
            // change holds after the key press.
            Assert.Equal(1.5f, p1.GetComponent<Animator>().speed);
        }

        [Fact]
        public void HitTakesAttackDamageWithSoundShakeAndXP()
        {
            StartFight();
            Player p2 = Fighter(PlayerType.Player2);

            // One light blow takes 6 of 200 health, so the text reads 194/200 and the bar fills
            // 194 / 200 = 0.97.
            string shown = Play("tap\nwait 0.5\nscreen");
            Assert.Contains("health Player2: 194/200", shown);
            Assert.Equal(0.97f, Object.FindObjectsOfType<PlayerHealthbarUI>().Single(b => b.playerType == PlayerType.Player2).filler.fillAmount, 3);
            Assert.True(p2.AnimController.IsInState("Light"));
            // A landed attack counts 10 attack XP for the fight.
            Assert.Equal(10, PlayerXPSystem.Instance.CurrnetFightAttackXP);
            Assert.NotNull(GameObject.Find("Audioimpact_1"));
            // Either of the two punch sounds may play, so the assert accepts whichever one is
            // found.
            Assert.Contains(new[] { "AudioPunch1", "AudioPunch2" }, n => GameObject.Find(n) != null);
            Assert.NotNull(Camera.main.GetComponent<CameraShake>());

            // The damage booster adds a quarter to player 1's blows: 6 becomes 7.
            GameManager.Instance.EnablePowerUp(PowerupFlags.DamageBooster);
            // 194 - 7 = 187; the 0.3 s wait lets the first attack end before the second tap.
            Assert.Contains("health Player2: 187/200", Play("wait 0.3\ntap\nwait 0.5\nscreen"));

            // Player 2's knee triggers, inactive ones included, must carry the right-knee and
            // left-knee parts in that order.
            PlayerAttackTrigger[] knees = p2.GetComponentsInChildren<PlayerAttackTrigger>(true).Where(t => t.name.Contains("Knee")).ToArray();
            Assert.Equal(new[] { PlayerAttackParts.RightKnee, PlayerAttackParts.LeftKnee }, knees.Select(t => t.attackPart));
        }

        [Fact]
        public void BlockTakesAQuarterAndCountsHealthXP()
        {
            StartFight();
            // Holding the touch for 4 s keeps player 1 blocking while the AI attacks.
            Play("hold 4");

            // The test counts 20 health XP for each blocked hit, so the quotient is the number of
            // blocks.
            int blocks = PlayerXPSystem.Instance.CurrentFightHealthXP / 20;
            Assert.True(blocks > 0);
            // A blocked hit costs a quarter of its damage, so the health lost lies between one and
            // three per block; for example, 4 blocks allow a loss of 4 to 12.
            Assert.InRange(200 - Fighter(PlayerType.Player1).Health.Health, blocks, blocks * 3);
        }

        [Fact]
        public void AiTakesItsFightersWeightsAndFights()
        {
            StartFight();
            AIController ai = Fighter(PlayerType.Player2).GetComponent<AIController>();

            // The AI holds seven weighted decisions, plus separate block and special-or-finisher
            // chances.
            Assert.Equal(7, ai.decisionProbabilities.Count);
            Assert.Equal(30f, ai.blockProb);
            Assert.Equal(10f, ai.specialOrFinisherProb);
            // Johny's light-attack weight 25, as is or 15% less or more by the AI's personality.
            Assert.Contains(ai.decisionProbabilities[0].GetProbability(), new[] { 21.25f, 25f, 28.75f });
            // Eight seconds of AI attacks against a player who only stands must cost player 1 some
            // health.
            Play("wait 8");
            Assert.True(Fighter(PlayerType.Player1).Health.Health < 200);
        }

        [Theory]
        [InlineData("D", "YOU WON THE FIGHT!", "YOU WON", 300, 1, "Store", "Store")]
        [InlineData("E", "YOU HAVE LOST THE FIGHT!", "YOU LOST", 200, 0, "OK", "MainMenu")]
        [InlineData("D\nkey E", "THIS FIGHT IS A DRAW!", "DRAW!", 200, 0, "Restart", "HUD")]
        public void MatchEndsOnGameOverWithRewardsCountersAndButtons(string koKeys, string fightText, string result, int coins, int won, string button, string screenAfter)
        {
            StartFight();
            // A knock-out goes through the finisher: the swipe prompt's 10 s unanswered, or the AI's.
            string ko = "key " + koKeys + "\nwait 0.1\nkey " + koKeys + "\nwait " + (koKeys == "D" ? "21" : koKeys == "E" ? "12.5" : "8.5") + "\n";

            // Three knock-outs in a row, then 3 s, and then both the screen and the saved prefs
            // are printed for the asserts.
            string shown = Play(ko + ko + ko + "wait 3\nscreen\nprefs");
            Assert.Contains("[Gratification] " + fightText, shown);
            Assert.Contains("screen: GameOver", shown);
            Assert.Contains("text ResultText: " + result, shown);
            // The coins shown equal the saved total: 300 for a win, 200 for a loss or a draw.
            Assert.Contains("text CoinsText: " + coins, shown);
            Assert.Contains("pref TotalCoins = " + coins, shown);
            Assert.Contains("pref ArcadePlayed = 1", shown);
            Assert.Contains("pref ArcadeWon = " + won, shown);
            Assert.Contains("pref ContestArcadeWins = " + won, shown);
            // The first leaderboard gets a score of 1 for any finished match; the second
            // leaderboard and the achievement come only with a win.
            Assert.Contains(new System.Collections.Generic.KeyValuePair<string, long>("CgkI_example_lb_01", 1), PrivadorGPGS.PostedScores);
            Assert.Equal(won == 1, PrivadorGPGS.PostedScores.Any(s => s.Key == "CgkI_example_lb_02"));
            Assert.Equal(won == 1, PrivadorGPGS.UnlockedAchievements.Contains("CgkI_example_ach_02"));
            Assert.Equal(CameraStates.PlayerWon, CameraManager.Instance.currentCamState);
            // The knocked-out fighter's object is gone: player 1 after E, and player 2 otherwise,
            // the draw included.
            Assert.Null(GameManager.Instance.GetPlayerGO(koKeys == "E" ? PlayerType.Player1 : PlayerType.Player2));
            Assert.Equal(0, Host.ErrorCount);

            // After a loss, the MainMenu button first asks for confirmation, and OK then leads to
            // the main menu.
            if (button == "OK")
            {
                Assert.Contains("text Message: Are you sure you want to go back to Main Menu?", Play("click MainMenu\nscreen"));
            }
            // Six seconds after the click, the button has led to the store, the main menu, or
            // through Restart back to the fight's HUD.
            Assert.Contains("screen: " + screenAfter, Play("click " + button + "\nwait 6\nscreen"));
        }

        [Fact]
        public void PauseMenuResumesRestartsAndAsksBeforeMainMenu()
        {
            StartFight();

            // Pausing stops the round clock, which still reads 0 : 30 after 2 s.
            string shown = Play("click Pause\nwait 2\nscreen");
            Assert.Contains("screen: PauseMenu", shown);
            Assert.Equal(GameManager.GameState.Paused, GameManager.Instance.gameState);
            Assert.Contains("text RoundTimer: 0 : 30", shown);
            Assert.Contains("screen: HUD", Play("click RESUME\nwait 1\nscreen"));
            Assert.Equal(GameManager.GameState.InGame, GameManager.Instance.gameState);

            // Escape opens the pause menu and, pressed again, closes it.
            Assert.Contains("screen: PauseMenu", Play("key Escape\nwait 0.5\nscreen"));
            Assert.Contains("screen: HUD", Play("key Escape\nwait 0.5\nscreen"));

            GameManager.Instance.EnablePowerUp(PowerupFlags.DoubleXP);
            // RESTART returns to the location intro and clears the power-up enabled just before
            // it.
            Play("key Escape\nwait 0.5\nclick RESTART\nwait 0.1");
            Assert.Equal(CameraStates.LocationIntro, CameraManager.Instance.currentCamState);
            Assert.Equal(PowerupFlags.None, GameManager.Instance.activePowerups);

            // The same intro timings lead back into the fight before it is paused again.
            Play("wait 5.5\ntap\nwait 1.8\nclick Pause\nwait 0.5");
            Assert.Contains("text Message: ARE YOU SURE YOU WANT TO QUIT?", Play("click MAIN MENU\nscreen"));
            // Yes goes through the Loading scene, and the main menu follows within 6 s.
            Assert.Contains("scene: Loading", Play("click Yes\nwait 0.1\nscreen"));
            Assert.Contains("scene: MainMenu", Play("wait 6\nscreen"));
        }

        [Fact]
        public void ArenaSoundFollowsMuteSettingsAndCrowdCheersCombos()
        {
            StartFight();
            // The music is found through its LevelAudio component, and the crowd through its
            // object name.
            AudioSource music = Object.FindObjectOfType<LevelAudio>().GetComponent<AudioSource>();
            AudioSource crowd = GameObject.Find("Crowd").GetComponent<AudioSource>();

            Assert.True(music.isPlaying && !music.mute);
            Assert.True(crowd.enabled && crowd.isPlaying);
            // Key M mutes the music.
            Play("key M\nwait 0.1");
            Assert.True(music.mute);
            // At least one crowd member's animator must be in one of the three cheer states.
            Assert.Contains(GameObject.Find("Crowd").GetComponentsInChildren<Animator>(), a => a.GetCurrentAnimatorStateInfo(0).IsName("Cheer0") || a.GetCurrentAnimatorStateInfo(0).IsName("Cheer1") || a.GetCurrentAnimatorStateInfo(0).IsName("Cheer2"));

            // Three timed taps make a combo, after which the crowd's volume is at full.
            Play("tap\nwait 0.2\ntap\nwait 0.5\ntap\nwait 1.2");
            Assert.Equal(1f, crowd.volume);

            // Key S mutes the effects: the crowd source is disabled, and the impact sound of the
            // next hit comes up muted.
            Play("key S\nwait 0.1\ntap\nwait 0.5");
            Assert.False(crowd.enabled);
            Assert.True(GameObject.Find("Audioimpact_1").GetComponent<AudioSource>().mute);
        }
    }
}
