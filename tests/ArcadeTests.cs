/*
 * Drives the Arcade selection screen end to end with scripted Play commands. Each test seeds coins
 * and underscore-separated unlock flags (1 meaning owned) in PlayerPrefs, boots to the main menu
 * and opens Arcade. It then clicks, drags and waits, checking screen text, saved prefs,
 * GameManager choices and logged achievements. The constructor empties the static bundle cache
 * through reflection and remembers http_proxy, which Dispose puts back. Tests that point the proxy
 * at an unreachable port to act offline therefore leave the next test online.
 */
using System;
using System.Collections;
using System.Reflection;
using GameHostProgram;
using Privador;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Arena = Privador.GameConsts.Enums.Scenes;
using Players = Privador.GameConsts.Enums.Players;

namespace Game.Tests
{
    public class ArcadeTests : GameTest
    {
        /// <summary>
        /// The link the config file is expected to give the dockyard arena online. It is compared
        /// with the download log and with the remembered DockyardBundle pref.
        /// </summary>
        private const string Warehouse = "http://content.example/Akira/warehouse.unity3d";
        /// <summary>
        /// The http_proxy value at construction, possibly null; restoring null through
        /// SetEnvironmentVariable removes the variable again.
        /// </summary>
        private readonly string _proxy;

        public ArcadeTests()
        {
            _proxy = Environment.GetEnvironmentVariable("http_proxy");
            // The cache is a static field, so without clearing it a bundle fetched in one test
            // would already be present in the next.
            ForgetBundles();
        }

        // The bundles kept in memory belong to one run of the game.
        private static void ForgetBundles()
        {
            ((IDictionary)typeof(AssetBundleManager).GetField("_bundles", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null)).Clear();
        }

        public override void Dispose()
        {
            // Restored before the base class tears down, so no later test inherits an unreachable
            // proxy.
            Environment.SetEnvironmentVariable("http_proxy", _proxy);
            base.Dispose();
        }

        // Seeds coins and unlocks, boots into the menu and opens the Arcade screen.
        private string OpenArcade(int coins, string fighters = "1_0_0_0", string arenas = "1_0_0")
        {
            // The prefs must be written before StartToMainMenu, since the menu reads coins and
            // unlocks while it starts.
            PlayerPrefs.SetInt("TotalCoins", coins);
            PlayerPrefs.SetString("UnlockedCharacters", fighters);
            PlayerPrefs.SetString("UnlockedLevels", arenas);
            StartToMainMenu();
            return Play("click Arcade\nwait 1\nscreen");
        }

        /// <summary>
        /// GameObject.Find returns null for a missing or inactive object, so asking about an absent
        /// button throws rather than returning false.
        /// </summary>
        private static bool Interactable(string name)
        {
            return GameObject.Find(name).GetComponent<Button>().interactable;
        }

        [Fact]
        public void ArrowsCycleOpponentWithStatsLockAndPrice()
        {
            string shown = OpenArcade(200, "1_0_1_0");
            Assert.Contains("screen: Arcade", shown);
            Assert.Contains("text Player1Name: Akira", shown);
            Assert.Contains("text Player2Name: Johny", shown);
            Assert.Equal(Players.Akira, GameManager.Instance.player1);

            // One step right lands on a fighter whose flag is 0: the expected price is 2500 and
            // stat text 01. Fight is disabled and the opponent model group is turned to a yaw of
            // 315 degrees.
            shown = Play("click RightArrow1\nwait 1\nscreen");
            Assert.Contains("text Player2Name: Ismail", shown);
            Assert.Contains("text Text: 2500", shown);
            Assert.Contains("text Text: 01", shown);
            Assert.False(Interactable("Fight"));
            Assert.Equal(315f, CommonElements.Instance.player2ModelGroup.transform.eulerAngles.y, 1);

            // The next fighter is owned under 1_0_1_0, so its lock button is gone and it becomes
            // player2.
            shown = Play("click RightArrow1\nwait 1\nscreen");
            Assert.Contains("text Player2Name: Ganpat", shown);
            Assert.Null(GameObject.Find("UnlockPlayer2"));
            Assert.Equal(Players.Ganpat, GameManager.Instance.player2);
            Assert.True(Interactable("Fight"));
        }

        [Fact]
        public void BuyingFightersTakesCoinsAndTracksOneMoreThenMassive()
        {
            OpenArcade(5000, "1_0_0_1");
            // Trace: 5000 coins minus the 2500 price leaves 2500, and the second flag flips,
            // 1_0_0_1 becoming 1_1_0_1. Only the first purchase's achievement is logged.
            string shown = Play("click RightArrow1\nwait 1\nclick UnlockPlayer2\nscreen\nclick Yes\nwait 1");
            Assert.Contains("text Message: Would you like to buy this character?", shown);
            Assert.Equal(2500, PlayerPrefs.GetInt("TotalCoins"));
            Assert.Equal("1_1_0_1", PlayerPrefs.GetString("UnlockedCharacters"));
            Assert.Equal(Players.Ismail, GameManager.Instance.player2);
            Assert.Contains("achievement unlocked: CgkI_example_ach_03", shown);
            Assert.DoesNotContain("ach_04", shown);

            // The next locked fighter costs more than the 2500 left, so the purchase is refused
            // with a message that is gone after 1.5 seconds.
            Assert.Contains("text Message: Insufficient coins", Play("click RightArrow1\nwait 1\nclick UnlockPlayer2\nscreen"));
            Assert.DoesNotContain("Message", Play("wait 1.5\nscreen"));

            // Topping back up to 5000 and ending at 0 shows this fighter costs exactly 5000; with
            // every flag set the second achievement is logged.
            PlayerPrefs.SetInt("TotalCoins", 5000);
            shown = Play("click UnlockPlayer2\nclick Yes\nwait 1");
            Assert.Equal("1_1_1_1", PlayerPrefs.GetString("UnlockedCharacters"));
            Assert.Equal(0, PlayerPrefs.GetInt("TotalCoins"));
            Assert.Contains("achievement unlocked: CgkI_example_ach_04", shown);
        }

        [Fact]
        public void ArenaStripSetsSceneToLoadOnlyForAvailableArenas()
        {
            // BasketBall, the first owned arena, is chosen on opening.
            OpenArcade(200, arenas: "1_0_1");
            Assert.Equal(Arena.BasketBall, GameManager.Instance.SceneToLoad);

            // A drag of -600 steps the strip one arena. The strip order differs from the flag
            // order: the boxing ring is the middle flag, since buying it turns 1_0_1 into 1_1_1,
            // yet Dockyard comes first on the strip.
            Play("drag LevelSelection -600\nwait 0.5");
            Assert.Equal(Arena.Dockyard, GameManager.Instance.SceneToLoad);
            Assert.True(Interactable("Fight"));

            // The boxing ring is not bought: the last available arena stays chosen and Fight is off.
            Play("drag LevelSelection -600\nwait 0.5");
            Assert.Equal(Arena.Dockyard, GameManager.Instance.SceneToLoad);
            Assert.False(Interactable("Fight"));
        }

        [Fact]
        public void BuyingArenaAsksThenUnlocksChargesDownloadsItAndTracks()
        {
            // The basketball court stays centred while the boxing ring is bought.
            OpenArcade(14000, arenas: "1_0_1");
            // Loc3Lock is the boxing ring's lock: 14000 coins are refused. Dockyard is owned, so
            // its lock Loc2Lock does not exist.
            string shown = Play("click Loc3Lock\nscreen\nwait 2");
            Assert.Contains("text Message: Insufficient coins", shown);
            Assert.Null(GameObject.Find("Loc2Lock"));

            PlayerPrefs.SetInt("TotalCoins", 15000);
            // With 15000 coins the purchase ends at 0, so the ring costs 15000. Buying it starts
            // its download at version 1, adds it to the playable list and logs two achievements.
            shown = Play("click Loc3Lock\nscreen\nclick Yes\nwait 1");
            Assert.Contains("You need Internet connection to download this location.", shown);
            Assert.Equal("1_1_1", PlayerPrefs.GetString("UnlockedLevels"));
            Assert.Equal(0, PlayerPrefs.GetInt("TotalCoins"));
            Assert.Null(GameObject.Find("Loc3Lock"));
            Assert.Contains("Download started for URL : http://content.example/Akira/boxingzone.unity3d with VERSION : 1", shown);
            Assert.Contains(Arena.BoxingRing, LocationManager.Instance.playableLocations);
            Assert.Equal(Arena.BasketBall, GameManager.Instance.SceneToLoad);
            Assert.Contains("achievement unlocked: CgkI_example_ach_05", shown);
            Assert.Contains("achievement unlocked: CgkI_example_ach_06", shown);
        }

        [Fact]
        public void BoughtArenaFallsBackToRememberedLinkOfflineAndDownloadsFromConfigOnline()
        {
            // A first start offline: the arena's own link is tried and fails.
            Environment.SetEnvironmentVariable("http_proxy", "http://127.0.0.1:1/");
            // The proxy points at a closed local port, so the config read fails. The arena's own
            // link is tried at version 1 and fails too. The warning shows, the spinner hides and
            // Dockyard is not made playable.
            string shown = OpenArcade(200, arenas: "1_0_1");
            Assert.Contains("Error reading Config file", shown);
            Assert.Contains("Download started for URL : http://studio.example/Akira/warehouse.unity3d with VERSION : 1", shown);
            Assert.NotNull(GameObject.Find("Dockyard/InternetWarning"));
            Assert.Null(GameObject.Find("Dockyard/LoadingCircle"));
            Assert.DoesNotContain("IndexOutOfRange", Log);
            Assert.DoesNotContain(Arena.Dockyard, LocationManager.Instance.playableLocations);

            Environment.SetEnvironmentVariable("http_proxy", _proxy);
            // A fresh boot with the real proxy lets the config give the Warehouse link at version
            // 4.
            GameHost.Boot(DataPath);
            shown = OpenArcade(200, arenas: "1_0_1");
            Assert.Contains("Download started for URL : " + Warehouse + " with VERSION : 4", shown);
            // The remembered pref is the link, an underscore, then the version: Warehouse plus _4.
            Assert.Equal(Warehouse + "_4", PlayerPrefs.GetString("DockyardBundle"));
            Assert.NotNull(AssetBundleManager.getAssetBundle(Warehouse, 4));
            Assert.Contains(Arena.Dockyard, LocationManager.Instance.playableLocations);
            // The progress bar filled while the download ran, and is hidden once it is done.
            Transform progress = GameObject.Find("Dockyard").transform.Find("Progress");
            Assert.False(progress.gameObject.activeSelf);
            Assert.Equal(1f, progress.Find("Filler").GetComponent<Image>().fillAmount);

            // Offline again with a remembered link that has an underscore: the version follows the last one.
            Environment.SetEnvironmentVariable("http_proxy", "http://127.0.0.1:1/");
            GameHost.Boot(DataPath);
            // Split at the last underscore: the remembered value ending in ware_house.unity3d_3
            // yields that link without _3 and version 3, and the earlier underscore is kept.
            PlayerPrefs.SetString("DockyardBundle", "http://studio.example/Akira/ware_house.unity3d_3");
            shown = OpenArcade(200, arenas: "1_0_1");
            Assert.Contains("Download started for URL : http://studio.example/Akira/ware_house.unity3d with VERSION : 3", shown);
        }

        [Fact]
        public void FightGoesThroughLoadingToChosenArena()
        {
            // The default unlocks leave Akira against Johny on the basketball court.
            OpenArcade(200);
            // The Basketball scene is registered as a single empty node, so loading it needs no
            // real arena.
            Host.RegisterScene("Basketball", () => Build.Node("Arena", null));
            // Set to Tournament first so the test shows that Fight switches the mode to Arcade.
            GameManager.Instance.gameType = GameConsts.Enums.GameType.Tournament;

            string shown = Play("click Fight\nwait 4.5\nscreen");
            Assert.Contains("scene: Loading", shown);
            Assert.Equal(GameConsts.Enums.GameType.Arcade, GameManager.Instance.gameType);
            Assert.Contains("Arcade : player 1 = Akira player 2 = Johny", shown);

            // One more second after the 4.5 on Loading reaches the chosen arena's scene.
            Assert.Contains("scene: Basketball", Play("wait 1\nscreen"));
        }
    }
}
