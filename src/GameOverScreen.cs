/*
 * Shows the end-of-match result screen and books its side effects. Another screen sets the static
 * gameOverType first, as HUD.ShowGameOver does, and then activates this screen; OnEnable reads
 * that value once to pick labels, colours, button groups, coin rewards, saved counters,
 * leaderboard posts and quest events. OnDisable sets the value back to None. Button clicks and the
 * Escape key are routed through OnClick and ShowQuitMainMenu, which either load the main menu at
 * once (tournament) or ask for confirmation first. Scores are kept as read-increment-write pairs
 * on SaveManager keys.
 */
using UnityEngine;
using UnityEngine.UI;
using Privador;
using static Privador.GameConsts;
using Privador.UI;

public class GameOverScreen : UIScreen {
    /// <summary>
    /// Static so a caller can set it before this screen's object is enabled; OnEnable reads it, and
    /// OnDisable resets it to None, so it must be set again before each showing.
    /// </summary>
    public static GameConsts.Enums.GameOverState gameOverType;

    public GameObject continueButton;
    public GameObject forfeit;
    public Text resultText;
    public Text coinsText;
    public GameObject arcadeButtons;
    public GameObject tournamentButtons;
    static string _TwitterURL = "http://games.example/Akira/rdr.php?s=twitter";
  
    
    /// <summary>
    /// These counters only hold the value just read from and written back to SaveManager within one
    /// OnEnable branch.
    /// </summary>
    int arcadePlayed;
    int arcadeWon;
    int tournamentWon;
    int deathMathchesPlayed;
    int contestArcadeWins;
    int contestArcadeWinsLb;

    [SerializeField]
    GameObject shareVideoBtn;

    /// <summary>
    /// Assigned in Awake, so Instance stays null until this screen's object has been awakened at
    /// least once.
    /// </summary>
    static GameOverScreen _instance;
    public static GameOverScreen Instance { get { return _instance; } }
    public override void Awake() {
        base.Awake();
        _instance = this;
        // Any instantiation of the game-over screen marks that the player is past the first fight.
        SingleTon<GameManager>.Instance.IsFirstFight = false;
    }
    void OnEnable() {
        // The game state switches to EndGame before any branch below runs, whatever the result
        // type.
        SingleTon<GameManager>.Instance.SetGameState(GameManager.GameState.EndGame);
        MeldeLia.PrivadorAds.GetInstance().HideBanner();
        // The video-ad singleton is checked through Unity's object truthiness, so a missing or
        // destroyed instance skips the coroutine.
        if (SingleTon<MeldeLia.PrivadorVideoAds>.Instance)
        {
            StartCoroutine(SingleTon<MeldeLia.PrivadorVideoAds>.Instance.ShowAdWhenReady());
        }

        // If none of these six states matches (for example None), no branch runs. The screen then
        // shows only whatever the inspector left active.
        switch (gameOverType) {
            // Losses and draws write the saved TotalCoins straight into coinsText. Win branches
            // call AddCoins instead and leave coinsText untouched here.
            case GameConsts.Enums.GameOverState.ArcadeMatchLost:
                arcadeButtons.SetActive(true);
                resultText.GetComponent<Text>().text = "YOU LOST";
                changeResultTextColour(1f, 0f, 0f);
                coinsText.text = SaveManager.GetInt("TotalCoins").ToString();
                // Read-increment-write: a saved value of 4 becomes 5, is stored, and the same 5 is
                // posted to the "ArcadePlayed" leaderboard.
                arcadePlayed = SaveManager.GetInt("ArcadePlayed");
                arcadePlayed++;
                SaveManager.SetInt("ArcadePlayed", arcadePlayed);
                SingleTon<LeaderboardTracker>.Instance.TrackLeaderBoard("ArcadePlayed", arcadePlayed);
                SingleTon<QuestManager>.Instance.DoneQuestEvent(GameConsts.Enums.QuestEventType.ArcadeLost);
                SingleTon<QuestManager>.Instance.DoneQuestEvent(GameConsts.Enums.QuestEventType.ArcadeParticipate);
                break;

            case GameConsts.Enums.GameOverState.ArcadeWon:
                arcadeButtons.SetActive(true);
                resultText.GetComponent<Text>().text = "YOU WON";
                // 0.8862745 and 0.043137256 are 226/255 and 11/255, so this gives the same green
                // used for every win result.
                changeResultTextColour(0f, 0.8862745f, 0.043137256f);
                SingleTon<AchievementTracker>.Instance.TrackAchievement("Maiden", false);
                SingleTon<GameManager>.Instance.AddCoins(Consts.arcadeWinReward);
                arcadePlayed = SaveManager.GetInt("ArcadePlayed");
                arcadePlayed++;
                SaveManager.SetInt("ArcadePlayed", arcadePlayed);
                arcadeWon = SaveManager.GetInt("ArcadeWon");
                arcadeWon++;
                SaveManager.SetInt("ArcadeWon", arcadeWon);
                // ContestArcadeWins is counted separately from ArcadeWon. It is only posted when a
                // contest is running, through SetLeaderboardScores.
                contestArcadeWins = SaveManager.GetInt("ContestArcadeWins");
                contestArcadeWins++;
                SaveManager.SetInt("ContestArcadeWins", contestArcadeWins);
                SetLeaderboardScores(contestArcadeWins);
                SingleTon<LeaderboardTracker>.Instance.TrackLeaderBoard("ArcadePlayed", arcadePlayed);
                SingleTon<LeaderboardTracker>.Instance.TrackLeaderBoard("ArcadeWins", arcadeWon);
                SingleTon<QuestManager>.Instance.DoneQuestEvent(GameConsts.Enums.QuestEventType.ArcadeParticipate);
                break;

            case GameConsts.Enums.GameOverState.ArcadeDraw:
                arcadeButtons.SetActive(true);
                resultText.GetComponent<Text>().text = "DRAW!";
                changeResultTextColour(1f, 0.9647059f, 0f);
                coinsText.text = SaveManager.GetInt("TotalCoins").ToString();
                arcadePlayed = SaveManager.GetInt("ArcadePlayed");
                arcadePlayed++;
                SaveManager.SetInt("ArcadePlayed", arcadePlayed);
                SingleTon<LeaderboardTracker>.Instance.TrackLeaderBoard("ArcadePlayed", arcadePlayed);
                SingleTon<QuestManager>.Instance.DoneQuestEvent(GameConsts.Enums.QuestEventType.ArcadeParticipate);
                break;

            // This branch hides the forfeit button and pays both the match reward and the
            // tournament reward. It changes no saved counter and sends no quest or leaderboard
            // event.
            case GameConsts.Enums.GameOverState.TournamentWon:
                tournamentButtons.SetActive(true);
                forfeit.SetActive(false);
                resultText.GetComponent<Text>().text = "MATCH WON!";
                changeResultTextColour(0f, 0.8862745f, 0.043137256f);
                SingleTon<GameManager>.Instance.AddCoins(Consts.tournamentMatchWinRewatd);
                SingleTon<GameManager>.Instance.AddCoins(Consts.tournamentWinReward);
                break;

            case GameConsts.Enums.GameOverState.TournamentLost:
                // Hiding the continue button leaves the player with only the remaining tournament
                // buttons after a tournament loss.
                continueButton.SetActive(false);
                tournamentButtons.SetActive(true);
                resultText.GetComponent<Text>().text = "YOU LOST!";
                changeResultTextColour(1f, 0f, 0f);
                coinsText.text = SaveManager.GetInt("TotalCoins").ToString();
                // Tournament counters use the save key "TournamentPlayed" but are posted under the
                // leaderboard name "DeathMatchPlayed". The names differ, so search for both when
                // renaming.
                deathMathchesPlayed = SaveManager.GetInt("TournamentPlayed");
                deathMathchesPlayed++;
                SaveManager.SetInt("TournamentPlayed", deathMathchesPlayed);
                SingleTon<LeaderboardTracker>.Instance.TrackLeaderBoard("DeathMatchPlayed", deathMathchesPlayed);
                SingleTon<QuestManager>.Instance.DoneQuestEvent(GameConsts.Enums.QuestEventType.TournamentParticipate);
                break;

            case GameConsts.Enums.GameOverState.TournamentMatchWon:
                tournamentButtons.SetActive(true);
                resultText.GetComponent<Text>().text = "MATCH WON";
                changeResultTextColour(0f, 0.8862745f, 0.043137256f);
                SingleTon<AchievementTracker>.Instance.TrackAchievement("Maiden", false);
                SingleTon<GameManager>.Instance.AddCoins(Consts.tournamentMatchWinRewatd);
                deathMathchesPlayed = SaveManager.GetInt("TournamentPlayed");
                deathMathchesPlayed++;
                SaveManager.SetInt("TournamentPlayed", deathMathchesPlayed);
                tournamentWon = SaveManager.GetInt("TournamentWon");
                tournamentWon++;
                SaveManager.SetInt("TournamentWon", tournamentWon);
                SingleTon<LeaderboardTracker>.Instance.TrackLeaderBoard("DeathMatchPlayed", deathMathchesPlayed);
                SingleTon<LeaderboardTracker>.Instance.TrackLeaderBoard("DeathMatchWins", tournamentWon);
                SingleTon<QuestManager>.Instance.DoneQuestEvent(GameConsts.Enums.QuestEventType.TournamentParticipate);
                break;
        }
    }

    /// <summary>
    /// Posts the score to the contest leaderboard only while contestInfo.contestIsOn is true.
    /// Otherwise the call does nothing.
    /// </summary>
    void SetLeaderboardScores(int score) {
        LeaderboardContestManager.ContestInfo contest = SingleTon<LeaderboardContestManager>.Instance.contestInfo;
        if (contest.contestIsOn) {
            SingleTon<LeaderboardTracker>.Instance.TrackContestLeaderboard(contest.leaderboardID, score);
        }
    }

    /// <summary>
    /// Starts a ticker from the current coin total toward reward. The last argument is 3% of the
    /// gap, truncated to int: current 300 and reward 500 give |200 × 0.03| = 6. Gaps under 34 give
    /// 0.
    /// </summary>
    public void SetCoinsText(int reward) {
        int currentCoins = SingleTon<GameManager>.Instance.GetAvailableCoins();
        Debug.Log("Reward " + reward + "  " + currentCoins);
        StartCoroutine(Gratification.Instance.ScoreTicker(currentCoins, reward, coinsText, (int)Mathf.Abs((reward - currentCoins) * 0.03f)));
    }

    /// <summary>
    /// The Color(r, g, b) constructor sets alpha to 1, so the label is always drawn fully opaque.
    /// </summary>
    void changeResultTextColour(float r, float g, float b) {
        Color col = new Color(r, g, b);
        resultText.GetComponent<Text>().color = col;
    }

    /// <summary>
    /// Escape is handled here directly.
    /// </summary>
    public override void Update() {
        base.Update();
        if (Input.GetKeyDown(KeyCode.Escape)) {
            ShowQuitMainMenu();
        }
    }

    /// <summary>
    /// In a Tournament game the main menu loads at once. In other game types a confirmation popup
    /// appears, and only its confirm delegate loads the menu and shows an interstitial when an ads
    /// instance exists.
    /// </summary>
    void ShowQuitMainMenu() {
       
        if (SingleTon<GameManager>.Instance.gameType == GameConsts.Enums.GameType.Tournament)
        {
            SingleTon<GameManager>.Instance.LoadLevel(GameConsts.Enums.Scenes.MainMenu);
            return;
        }
        UIPopUpManager.Instance.ShowPopup("Are you sure you want to go back to Main Menu?",
                                             delegate() {
                                                 SingleTon<GameManager>.Instance.LoadLevel(GameConsts.Enums.Scenes.MainMenu);
                                                 if(MeldeLia.PrivadorAds.GetInstance())
                                                 {
                                                     MeldeLia.PrivadorAds.GetInstance().ShowInterstitial();
                                                 }
                                             });
        
    }

    void QuitYesEvent() {
        Application.Quit();
    }

    public override void OnClick(Button button) {
        base.OnClick(button);

        // Cases match the clicked button's GameObject name exactly. A renamed button falls through
        // with no action and no error.
        switch (button.name) {
            case "MainMenu":
                ShowQuitMainMenu();
                break;
            case "Restart":
                SingleTon<GameManager>.Instance.RestartLevel();
                break;
            // Forfeit takes the same path as MainMenu, so it confirms outside tournaments and
            // leaves at once inside them.
            case "ForFeit":
                ShowQuitMainMenu();
                break;
            case "ContinueButton":
                // After the final tournament win, Continue returns to the fixture screen. After
                // any other result the next tournament match is started directly.
                if (gameOverType == GameConsts.Enums.GameOverState.TournamentWon) {
                    UIScreenManager.Instance.GoToScreen(UIEnums.UIScreenID.TournametFixure, true);
                }
                else {
                    SingleTon<GameManager>.Instance.StartTournamentMatch();
                }
                break;
            case "FB":
                // fb share 
                SingleTon<MeldeLia.PrivadorFb>.Instance.FbShare();
                break;

            case "Twitter":
                // Twitter Share
                Application.OpenURL(_TwitterURL);
                break;

            // The Store button loads the main menu, shows an interstitial if ads exist, and sets
            // screenToStart to Store so the menu has a record of which screen to open.
            case "Store":
                SingleTon<GameManager>.Instance.LoadLevel(GameConsts.Enums.Scenes.MainMenu);
                if (MeldeLia.PrivadorAds.GetInstance())
                {
                    MeldeLia.PrivadorAds.GetInstance().ShowInterstitial();
                }
                SingleTon<GameManager>.Instance.screenToStart = UIEnums.UIScreenID.Store;
                break;

            case "ShareVideoBtn":
                break;
        }

    }

    /// <summary>
    /// Makes the share-video button visible. Nothing in this class calls it.
    /// </summary>
    void Everyplay_RecordingStopped() {
        shareVideoBtn.SetActive(true);
    }


    /// <summary>
    /// Resetting to None means a later enable with no new result set runs none of the OnEnable
    /// branches. Disabling the screen also brings the banner ad back.
    /// </summary>
    void OnDisable() {
        gameOverType = GameConsts.Enums.GameOverState.None;
        MeldeLia.PrivadorAds.GetInstance().ShowBanner();
    }

}
