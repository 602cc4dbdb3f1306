/*
 * Tests the main menu through typed commands: the store and sound toggles, the quit prompt, Google
 * sign-in, sharing, analytics, credits, version checks, daily rewards and the contest images.
 * Serve starts a local server with a fixed clock and points http_proxy at it, so the game's
 * requests reach it. Each call replaces the previous server, so whatever was served last before
 * StartToMainMenu or Restart decides what that boot fetches. Restart boots again on the same data
 * folder, so saved prefs and cached files carry over as after an app relaunch. Dispose stops the
 * server, restores the proxy and clears the version values the checker kept.
 */
using System;
using System.IO;
using Analytics;
using GameHostProgram;
using MeldeLia;
using Privador;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using UpdateType = Privador.GameConsts.Enums.ForceUpdateType;

namespace Game.Tests
{
    public class MainMenuTests : GameTest
    {
        /// <summary>
        /// A fixed day, so the streak tests can step it by whole days.
        /// </summary>
        private static readonly DateTime Day = new DateTime(2026, 3, 1);
        /// <summary>
        /// The proxy as it was before any Serve call, put back in Dispose.
        /// </summary>
        private readonly string _proxy;
        /// <summary>
        /// Stays null until Serve runs, which is why both uses go through ?.
        /// </summary>
        private GameServer.Server _server;

        public MainMenuTests()
        {
            // Clears the recorded calls of the analytics, ads, Play Games and Facebook helpers, so
            // the asserts see only this test's calls.
            _proxy = Environment.GetEnvironmentVariable("http_proxy");
            Flurry.ClearRecords();
            PrivadorAds.ClearRecords();
            PrivadorGPGS.ClearRecords();
            PrivadorFb.ClearRecords();
        }

        // A server of the test's own: its clock on day, login records in the test's folder, the shipped
        // files or only the given one.
        private void Serve(DateTime day, string path = null, string text = null)
        {
            // A given path, such as games.example/game/config.json, is written with its folders
            // under DataPath/www; without a path, root stays null and the server uses the shipped
            // files.
            string root = path == null ? null : Path.Combine(DataPath, "www");
            if (path != null)
            {
                Directory.CreateDirectory(Path.GetDirectoryName(Path.Combine(root, path)));
                File.WriteAllText(Path.Combine(root, path), text);
            }
            // The earlier server is stopped before a new one starts, so only one serves at a time.
            _server?.Dispose();
            // Login records go under DataPath/server, so each test starts without any and they are
            // removed with the data folder.
            _server = GameServer.Server.Start(0, root, Path.Combine(DataPath, "server"));
            // The clock returns the same day on every call.
            _server.Clock = () => day;
            // Pointing the proxy at this server makes the game's next requests go to it.
            Environment.SetEnvironmentVariable("http_proxy", _server.ProxyUrl);
        }

        private void Restart()
        {
            // Boots again on the same DataPath, keeping the prefs and cached images from the
            // previous run.
            GameHost.Boot(DataPath);
            StartToMainMenu();
        }

        public override void Dispose()
        {
            // The server is stopped and the proxy restored before the base cleanup deletes the
            // data folder.
            _server?.Dispose();
            Environment.SetEnvironmentVariable("http_proxy", _proxy);
            // The fetched versions are static; later tests must not see these.
            typeof(BundleVersionChecker).GetProperty("ServerCurrentVer").SetValue(null, null);
            typeof(BundleVersionChecker).GetProperty("ServerForceUpdateVer").SetValue(null, null);
            base.Dispose();
        }

        [Fact]
        public void StoreToggleOpensItsScreenAndBackOrEscapeReturns()
        {
            StartToMainMenu();
            // The banner ad shows on the main menu.
            Assert.True(PrivadorAds.BannerVisible);
            Assert.Contains("screen: Store", Play("click Store\nwait 0.5\nscreen"));
            Assert.Contains("screen: MainMenu", Play("click Back\nwait 0.5\nscreen"));
            // The toggle stays on after going back: one click turns it off, the next opens the screen.
            Assert.Contains("screen: Store", Play("click Store\nclick Store\nwait 0.5\nscreen"));
            // Escape leaves the store just as Back does.
            Assert.Contains("screen: MainMenu", Play("key Escape\nwait 0.5\nscreen"));
        }

        [Fact]
        public void SoundToggleMutesMusicAndEffectsAcrossARestart()
        {
            StartToMainMenu();
            // One click sets both mute prefs to 1.
            string prefs = Play("click Sound\nprefs");
            Assert.Contains("pref MuteMusic = 1", prefs);
            Assert.Contains("pref MuteSFX = 1", prefs);

            // After a reboot, both settings are read back into AudioManager, and the toggle shows
            // as on.
            Restart();
            Assert.True(AudioManager.Instance.MuteMusic && AudioManager.Instance.MuteSFX);
            Assert.True(GameObject.Find("Sound").GetComponent<Toggle>().isOn);
        }

        [Fact]
        public void EscapeAsksToQuitNoClosesYesQuitsThroughTheExitAd()
        {
            StartToMainMenu();
            Assert.Contains("text Message: Would you like to quit the game?", Play("key Escape\nwait 0.1\nscreen"));
            Assert.DoesNotContain("text Message", Play("click No\nwait 0.1\nscreen"));
            // No closes the prompt without asking the host to quit.
            Assert.False(Host.QuitRequested);

            Play("key Escape\nwait 0.1\nclick Yes");
            // Yes requests the exit interstitial as well as the quit.
            Assert.Contains("interstitial at exit", PrivadorAds.Requests);
            Assert.True(Host.QuitRequested);
        }

        [Fact]
        public void GoogleButtonSignsOutAndInAndShowsRecordedAchievementsAndScores()
        {
            // Recorded before boot, so the achievements list has one unlocked entry to show.
            PrivadorGPGS.UnlockedAchievements.Add("first_win");
            StartToMainMenu();
            // The boot starts signed in, so the button offers Sign Out; one click signs out.
            Assert.Contains("text GoogleSignInText: Sign Out", Play("screen"));
            Assert.Contains("text GoogleSignInText: Sign In", Play("click GoogleSignIn\nscreen"));

            // Signed out, a Show signs in first, then shows.
            string shown = Play("click Btn_Achievements\nclick Btn_Leaderboard\nscreen");
            Assert.Contains("[GPGS] achievements: first_win unlocked", shown);
            Assert.Contains("[GPGS] leaderboards: no scores", shown);
            Assert.Contains("text GoogleSignInText: Sign Out", shown);
        }

        [Fact]
        public void ShareButtonsPostOrOpenTheAddressAndLogEvents()
        {
            StartToMainMenu();
            Play("click Facebook\nclick Twitter");
            // Facebook posts one share through its helper, while Twitter opens its redirect
            // address in the browser.
            Assert.Single(PrivadorFb.Shares);
            Assert.Contains("http://studio.example/game/rdr.php?s=twitter", Host.OpenedUrls);
            Assert.Contains("LogEvent: Facebook button pressed", Flurry.Calls);
            Assert.Contains("LogEvent: Twitter button pressed", Flurry.Calls);
        }

        [Fact]
        public void AnalyticsSessionStartsAndScreenVisitsAreForwarded()
        {
            StartToMainMenu();
            Play("click Store\nwait 0.5");
            // The analytics session uses the device's unique identifier as its user id, and each
            // screen visit is logged as an event.
            Assert.True(Flurry.SessionStarted);
            Assert.Equal(SystemInfo.deviceUniqueIdentifier, Flurry.UserId);
            Assert.Contains("LogEvent: Current Screen Visited : Main Menu", Flurry.Calls);
            Assert.Contains("LogEvent: Current Screen VisitedStore", Flurry.Calls);
        }

        [Fact]
        public void CreditsOpenFromArcadeScrollAndClose()
        {
            StartToMainMenu();
            string shown = Play("click Arcade\nwait 0.5\nclick Btn_Credits\nwait 1\nscreen");
            Assert.Contains("text CreditsText: CREDITS", shown);
            // A positive y shows that the credits text has scrolled up within the second.
            Assert.True(GameObject.Find("CreditsText").GetComponent<RectTransform>().anchoredPosition.y > 0f);
            Assert.DoesNotContain("CreditsText", Play("click Close\nscreen"));
            Assert.False(CreditsScreen.Instance.IsCreditsActive);
        }

        private void ServeVersions(string check, string force)
        {
            // Builds the Android build-version config with the update-check flag, current version
            // 2.0 and the given force-update version.
            Serve(Day, "games.example/game/config.json", "{\"android\":{\"buildVersion\":{\"updateCheck\":" + check + ",\"curVersion\":\"2.0\",\"forceUpdateVersion\":\"" + force + "\"}}}");
        }

        [Fact]
        public void NewerVersionOffersDownloadOrLater()
        {
            // With the check on and a force version of 1.0, the served 2.0 is offered as an
            // optional update that can be put off.
            ServeVersions("1", "1.0");
            // Where the decimal separator is a comma, the game's own "1.4" is still below 2.0.
            System.Globalization.CultureInfo culture = System.Globalization.CultureInfo.CurrentCulture;
            // The culture is put back in finally even if the boot throws, so later tests parse
            // with the usual culture.
            System.Globalization.CultureInfo.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
            try
            {
                StartToMainMenu();
            }
            finally
            {
                System.Globalization.CultureInfo.CurrentCulture = culture;
            }
            Assert.Contains("would you like to update?", Play("screen"));
            Play("click Download");
            // Download opens the app link that VersionInfoUI holds.
            Assert.Contains(VersionInfoUI.androidAppLink, Host.OpenedUrls);
            Assert.DoesNotContain("text InfoText", Play("click DownloadLater\nscreen"));
            // Choosing to download later closes the info and sets the display type back to NONE.
            Assert.Equal(UpdateType.NONE, GameManager.Instance.displayVersionType);
        }

        [Theory]
        [InlineData("1", UpdateType.FORCE)]
        [InlineData("0", UpdateType.NONE)]
        public void VersionBelowForceVersionForcesTheUpdateUnlessCheckIsOff(string check, UpdateType expected)
        {
            // A force version of 1.5 forces the update only while the check is on; a forced panel
            // has no Download Later button, and with the check off nothing shows.
            ServeVersions(check, "1.5");
            StartToMainMenu();
            Assert.Equal(expected, GameManager.Instance.displayVersionType);
            Assert.Equal(expected == UpdateType.FORCE, GameObject.Find("VersionPanel") != null);
            Assert.Null(GameObject.Find("DownloadLater"));
        }

        [Fact]
        public void FirstLoginOfTheDayHighlightsDayOneAndClaimGivesItsCoins()
        {
            Serve(Day);
            StartToMainMenu();
            // On the first login, day one is fully opaque and the later days are dimmed; the claim
            // adds 300 coins and closes the panel.
            Assert.Equal(1f, GameObject.Find("Day1").GetComponent<Image>().color.a);
            Assert.True(GameObject.Find("Day2").GetComponent<Image>().color.a < 1f);
            Assert.Contains("pref TotalCoins = 300", Play("click Claim\nwait 1\nprefs"));
            Assert.Null(GameObject.Find("DailyRewards"));
        }

        [Fact]
        public void StreakDayTwoGivesAPowerUpSameDayShowsNothingAMissedDayRestarts()
        {
            Serve(Day);
            StartToMainMenu();
            // A boot on the next day continues the streak at day two, whose claim saves a new
            // power-up count.
            Serve(Day.AddDays(1));
            Restart();
            Assert.Equal(2, UnityEngine.Object.FindObjectOfType<DailyRewardSystem>().currentDay);
            Assert.Contains("pref PowerUpCount = 2_1_0_0", Play("click Claim\nprefs"));

            // A second boot on the same day shows no reward panel.
            Restart();
            Assert.Null(GameObject.Find("DailyRewards"));

            // Booting on Day + 3 after Day + 1 skips a day, so the streak starts again at day one.
            Serve(Day.AddDays(3));
            Restart();
            DailyRewardSystem daily = UnityEngine.Object.FindObjectOfType<DailyRewardSystem>();
            Assert.Equal(1, daily.currentDay);
            // A day past the reward list grants nothing and still closes the panel.
            daily.currentDay = 8;
            Assert.Contains("pref TotalCoins = 200", Play("click Claim\nprefs"));
            Assert.Null(GameObject.Find("DailyRewards"));
        }

        [Fact]
        public void ContestImagesAreCachedAndPutOnTheModelAndItsMessageOpensAndCloses()
        {
            StartToMainMenu();
            // The boot fetched the contest details and saved its leaderboard id.
            Assert.Contains("pref CurrentContestLeaderboardID = CgkIcontest0001", Play("prefs"));
            foreach (string file in new[] { "bodyTex", "hairTex", "playerIcon" })
            {
                // Each of the three downloaded images is cached as a PNG file in the data folder.
                Assert.True(File.Exists(Path.Combine(DataPath, file + ".png")));
            }
            LeaderboardContestManager contest = LeaderboardContestManager.Instance;
            ContestTextureSwapper model = GameObject.Find("ContestPlayer").GetComponent<ContestTextureSwapper>();
            // The model's body and hair renderers show the very textures the manager holds.
            Assert.Same(contest.bodyTex, model.bodyRenderer.material.mainTexture);
            Assert.Same(contest.hairTex, model.hairRenderer.material.mainTexture);

            Assert.Contains("text ContestMsgTxt: Top the contest leaderboard this week", Play("click Btn_ContestMsg\nscreen"));
            Assert.DoesNotContain("ContestMsgTxt", Play("click Btn_ContestOk\nscreen"));
            Assert.Null(GameObject.Find("ContestMsgBG"));

            // Reloading the menu scene keeps the same manager instance.
            Application.LoadLevel("MainMenu");
            Play("wait 0.5");
            Assert.Same(contest, LeaderboardContestManager.Instance);
        }

        [Theory]
        [InlineData("CgkIcontest0001", 16)]
        [InlineData("CgkIcontest0000", 8)]
        public void CachedImageIsReadUntilTheLeaderboardChanges(string savedId, int width)
        {
            byte[] png = File.ReadAllBytes(Path.Combine(AppContext.BaseDirectory, "www/contest.example/Akira/Contest/images/playerTex.png"));
            // A PNG keeps its width in bytes 16 to 19, so this gives the cached copy a width of
            // 16, where the served image is 8 wide, as the second case expects.
            png[19] = 16;
            Directory.CreateDirectory(DataPath);
            File.WriteAllBytes(Path.Combine(DataPath, "bodyTex.png"), png);
            // With the saved id equal to the current contest, the cached 16-wide file is read;
            // with another id, the image is fetched again and is 8 wide.
            PlayerPrefs.SetString("CurrentContestLeaderboardID", savedId);
            StartToMainMenu();
            Assert.Equal(width, LeaderboardContestManager.Instance.bodyTex.width);
        }

        [Fact]
        public void ContestOffFetchesNoImagesAndAMissingImageIsNotCached()
        {
            // With the contest reported off, no image is fetched, so no file is cached.
            Serve(Day, "contest.example/Akira/Contest/contestDetails.php", "{\"isContestOn\":0}");
            StartToMainMenu();
            Assert.Contains("Contest if Off", Log);
            Assert.False(LeaderboardContestManager.Instance.contestInfo.contestIsOn);
            Assert.False(File.Exists(Path.Combine(DataPath, "bodyTex.png")));

            // These details name only a player texture and no body image, so the manager sets no
            // body texture and writes no file.
            Serve(Day, "contest.example/Akira/Contest/contestDetails.php",
                "{\"isContestOn\":1,\"playerTexPath\":\"http://contest.example/Akira/Contest/images/playerTex.png\"}");
            Restart();
            Assert.True(LeaderboardContestManager.Instance.contestInfo.contestIsOn);
            Assert.Null(LeaderboardContestManager.Instance.bodyTex);
            Assert.False(File.Exists(Path.Combine(DataPath, "bodyTex.png")));
        }
    }
}
