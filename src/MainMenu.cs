/*
 * Runs the main menu screen. Awake registers the static instance, caches child UI by GameObject
 * name, routes every child Button to OnClick and every active child Toggle to OnValueChange, and
 * writes default save values on first run. Unity calls Awake, then OnEnable, then Start, so
 * OnEnable can rely on the sound toggle cached in Awake. OnEnable takes the daily quest panel's
 * position as its resting spot. Once quest data exists, Update starts one slide-in, hold and
 * slide-out per enable. Update also polls Escape for the quit popup and refreshes the sign-in
 * label every frame.
 */
using UnityEngine;
using System.Collections;
using Privador.UI;
using Privador;
using UnityEngine.UI;
using MeldeLia;

/// <summary>
/// Main menu.
/// </summary>
public class MainMenu : MonoBehaviour
{

    /// <summary>
    /// Resting anchored position of the daily quest panel, captured in OnEnable; DisplayQuest
    /// slides back here.
    /// </summary>
    private Vector3 fromPos;
    /// <summary>
    /// Shown position: the resting position with x forced to 30.
    /// </summary>
    private Vector3 toPos;

    #region UI Elements

    public UnityEngine.UI.Image ShiftImage;
    public GameObject dailyQuest;
    public UnityEngine.UI.Button m_ContestInfoBtn;
    public Sprite highlightSprite;
    public Sprite normalSprite;
    public Toggle arcadeToggle;
    public Text googleText;
    private int contestArcadeWins;
    #endregion
    #region Private Members

    private bool shiftOn = true;
    private int _arcadePlayer1Index = 0;
    private int _arcadePlayer2Index = 1;
    private Toggle soundButton;
    private UIEnums.UIScreenID screenName;
    private Text displayText;
    /// <summary>
    /// Lets Update start DisplayQuest only once; OnEnable clears it so the panel slides in again
    /// each time the menu is re-enabled.
    /// </summary>
    private bool isDisplayed = false;
    private float time2;
    private Text[] buttonText = new Text[4];
    private Shadow[] buttonTextShadow = new Shadow[4];
    #endregion

    #region Private Memebers

    // Arcade mode player1 index
    public int ArcadePlayer1Index
    {

        get { return _arcadePlayer1Index; }
        set { _arcadePlayer1Index = value; }

    }

    // Arcade mode player2 index
    public int ArcadePlayer2Index
    {
        get { return _arcadePlayer2Index; }

        set { _arcadePlayer2Index = value; }
    }

    private void OnEnable()
    {
        isDisplayed = false;
        // anchoredPosition is a Vector2, so the stored Vector3 gets z = 0.
        fromPos = dailyQuest.transform.GetComponent<RectTransform>().anchoredPosition;
        toPos = dailyQuest.transform.GetComponent<RectTransform>().anchoredPosition;
        // Example: a panel resting at (-400, 120) gets toPos (30, 120); only x changes.
        toPos.x = 30;
        // Setting isOn raises onValueChanged when the value differs, which runs the "Sound" case
        // of OnValueChange and saves the mute flags again.
        soundButton.isOn = AudioManager.Instance.MuteMusic;
    }

    public void HighlightStoreButton()
    {
        // Turning the Store toggle on makes OnValueChange open the Store screen; Arcade is also
        // written to GameManager.screenToStart.
        GlobalHelper.FindChildGameObject(this.transform, "Store",true).GetComponent<Toggle>().isOn = true;
        GlobalHelper.FindChildGameObject(this.transform, "Arcade",true).GetComponent<Toggle>().isOn = false;
        GameManager.Instance.screenToStart = UIEnums.UIScreenID.Arcade;
    }

    public void HighlightArcadebutton()
    {
        // Turning Arcade on makes OnValueChange open the Arcade screen; turning DeathMatch off
        // triggers no navigation.
        GlobalHelper.FindChildGameObject(this.transform, "DeathMatch",true).GetComponent<Toggle>().isOn = false;
        GlobalHelper.FindChildGameObject(this.transform, "Arcade",true).GetComponent<Toggle>().isOn = true;
    }

    #endregion

    #region static Variables

    /// <summary>
    /// Set in Awake and null until a MainMenu has awoken; a later MainMenu overwrites it.
    /// </summary>
    private static MainMenu _instance = null;

    /// <summary>
    /// Gets the instance.
    /// </summary>
    /// <value>The instance.</value>
    public static MainMenu Instance
    {
        get { return _instance; }
    }

    #endregion

    private Text _coinsText;


	void Awake()
	{
        _instance = this;
		
		// Searches descendants for an object named "Coins" and takes the first Text under it; null
		// if none is found, which the check below handles.
		_coinsText = GlobalHelper.FindChildGameObject(gameObject.transform,"Coins",true).GetComponentInChildren<Text>();
        soundButton = GlobalHelper.FindChildGameObject(transform, "Sound", true).GetComponent<Toggle>();
        arcadeToggle = GlobalHelper.FindChildGameObject(this.transform, "Arcade", true).GetComponent<Toggle>();
        // The path is relative to the inspector-assigned dailyQuest, so that field must be set
        // before Awake runs.
        displayText = dailyQuest.transform.Find("DailyChallenge/Image/Text").GetComponent<Text>();

        _arcadePlayer1Index = 0;
        _arcadePlayer2Index = 1;

        // Passing true includes inactive buttons, so contest buttons hidden at start are still
        // wired.
        Button[] buttons = this.GetComponentsInChildren<Button>(true);

        // Bind Event handlers
        foreach (var button in buttons)
        {
            // Each lambda gets its own local copy, so every click passes the button that was
            // clicked.
            Button b = button;
            button.onClick.AddListener(() => OnClick(b));
        }

        // No includeInactive argument, so toggles inactive at Awake never get a handler.
        Toggle[] toggles = this.GetComponentsInChildren<Toggle>();

        // Bind Event handlers
        foreach (var toggle in toggles)
        {
            Toggle t = toggle;
            toggle.onValueChanged.AddListener(((value) => OnValueChange(value, t)));
        }

        // Each default below is written only when its key is absent, so saved progress is never
        // reset.
        if (!SaveManager.HasKey("ContestInfoShown"))
        {
            SaveManager.SetBool("ContestInfoShown", false);
        }

        if (!SaveManager.HasKey("ContestWinnerShown"))
        {
            SaveManager.SetBool("ContestWinnerShown", false);
        }

        if (!SaveManager.HasKey("PowerUpCount"))
        {
            // Stored as one underscore-separated string with four parts.
            SaveManager.SetString("PowerUpCount", "1_1_0_0");
        }
        if (!SaveManager.HasKey("TotalCoins"))
        {
            // New players start with 200 coins.
            SaveManager.SetInt("TotalCoins",200);
        }

        if (!SaveManager.HasKey("ArcadePlayed"))
        {
            SaveManager.SetInt("ArcadePlayed", 0);
        }
        if (!SaveManager.HasKey("TournamentPlayed"))
        {
            SaveManager.SetInt("TournamentPlayed", 0);
        }
        if (!SaveManager.HasKey("ArcadeWon"))
        {
            SaveManager.SetInt("ArcadeWon", 0);
        }
        if (!SaveManager.HasKey("TournamentWon"))
        {
            SaveManager.SetInt("TournamentWon", 0);
        }
        if (!SaveManager.HasKey("ContestArcadeWins"))
        {
            SaveManager.SetInt("ContestArcadeWins",0);
        }
  

        // Unity's bool conversion is false for a missing or destroyed component.
        if (_coinsText)
		{
			_coinsText.text = SaveManager.GetInt("TotalCoins").ToString();
		}
    }

    // Use this for initialization
    void Start()
    {
        toPos = Vector3.Lerp(fromPos, toPos, 1f);

        //Log Event
        MeldeLia.PrivadorAnalytics.GetInstance().LogEvent("Current Screen Visited : Main Menu");

        // Display ad banner
        PrivadorAds.GetInstance().ShowBanner();

        SingleTon<GameManager>.Instance.SetGameState(GameManager.GameState.Menu);
        SingleTon<GameManager>.Instance.DisableAllPowerups();

        // Login runs only when the sign-in service instance exists.
        if (PrivadorGPGS.GetInstance())
        {
            PrivadorGPGS.GetInstance().Login();
        }
    }

    void LeaderboardInfoClose()
    {
    }


    // Update is called once per frame
    void Update()
    {
        // Waits for QuestManager's data, then starts the display once per enable.
        if (QuestManager.Instance.IsQuestDataAvailable && !isDisplayed)
        {
            isDisplayed = true;
            StartCoroutine(DisplayQuest(5f));
        }

        // Quit game on Escape
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            // Passes null as the No handler; QuitYesEvent runs on Yes.
            UIPopUpManager.Instance.ShowPopup("Would you like to quit the game?", QuitYesEvent, null);
        }

        // Runs every frame so the label tracks authentication changes; OnClick's GoogleSignIn case
        // branches on this label.
        SetGPGSButtnText();
    }

    void QuitYesEvent()
    {
        // When an ads instance exists, quitting is left to ShowInterstitialAtExit;
        // Application.Quit runs only when there is no ads instance.
        if (PrivadorAds.GetInstance())
        {
            PrivadorAds.GetInstance().ShowInterstitialAtExit();
        }
        else
        {
            Application.Quit();
        }
    }
    /// <summary>
    /// Total time is 0.5 s in, duration held, 0.5 s out; with 5 seconds from Update the panel is
    /// visible about 6 seconds.
    /// </summary>
    IEnumerator DisplayQuest(float duration)
    {
        Debug.Log("Display Quest Called");

        yield return StartCoroutine(LerpTo(0.5f, toPos));
        yield return new WaitForSeconds(duration);
        yield return StartCoroutine(LerpTo(0.5f, fromPos));
    }

    /// <summary>
    /// Lerps to.
    /// </summary>
    /// <returns>The to.</returns>
    /// <param name="duration">Duration.</param>
    /// <param name="target">Target position.</param>
    IEnumerator LerpTo(float duration, Vector3 target)
    {
        // Starts from the current position, so a slide continues from wherever the panel is.
        Vector3 originalPos = dailyQuest.transform.GetComponent<RectTransform>().anchoredPosition;

        // The description is refreshed at the start of each slide, both in and out.
        displayText.text = QuestManager.Instance.GetCurrentQuestDescription();

        float t = 0f;
        // Example: duration 0.5 gives rate 2; at 60 fps t grows by about 0.033 per frame, so the
        // slide takes about 30 frames.
        float rate = 1f / duration;
        while (t < 1f)
        {
            t += Time.deltaTime * rate;
            // On the last frame t can pass 1; Vector3.Lerp clamps t to 0..1.
            dailyQuest.transform.GetComponent<RectTransform>().anchoredPosition = Vector3.Lerp(originalPos, target, t);
            yield return null;
        }

        // Snaps exactly to the target after the loop ends.
        dailyQuest.transform.GetComponent<RectTransform>().anchoredPosition = target;
    }

    public void SetCoinsText(int scoreToShow)
    { 
		if (_coinsText)
		{
            // Counts up or down from GameManager's current coin total to scoreToShow.
            int fromScore = SingleTon<GameManager>.Instance.GetAvailableCoins();

            // The last argument is 3% of the change, truncated to int: 200 to 700 gives 15, while
            // a 30-coin change gives 0.9, which becomes 0.
            StartCoroutine(Gratification.Instance.ScoreTicker(fromScore, scoreToShow, _coinsText, (int)Mathf.Abs((scoreToShow - fromScore) * 0.03f)));
		}
    }

    /// <summary>
    /// Raises the click event.
    /// </summary>
    /// <param name="button">Button.</param>
    public void OnClick(Button button)
    {
        // The click sound plays for every button before the name dispatch.
        SingleTon<AudioManager>.Instance.Play(SingleTon<LevelAudioHolder>.Instance.buttonClick, button.gameObject.transform);
        // Dispatch is by GameObject name; a button whose name matches no case only plays the click
        // sound.
        switch (button.name)
        {
            case "Btn_Achievements":
                StartCoroutine(PrivadorGPGS.GetInstance().ShowAchievements());
                break;
            case ("Btn_Leaderboard"):
                StartCoroutine(PrivadorGPGS.GetInstance().ShowLeaderBoards());
                break;
            case ("Btn_ContestMsg"):
                {
                    // The contest message background, text and OK button are looked up under the
                    // clicked button's parent, including inactive children.
                    Transform parentTrans = button.transform.parent;

                    GlobalHelper.FindChildGameObject(parentTrans.transform, "ContestMsgBG",true).SetActive(true);
                    GameObject msgTxt = GlobalHelper.FindChildGameObject(parentTrans.transform, "ContestMsgTxt",true);
                    msgTxt.SetActive(true);
                    // Message text comes from LeaderboardContestManager's current contestInfo.
                    msgTxt.GetComponent<Text>().text = SingleTon<LeaderboardContestManager>.Instance.contestInfo.contestInfoMsg;
                    GlobalHelper.FindChildGameObject(parentTrans.transform, "Btn_ContestOk",true).SetActive(true);
                }
                break;
            case ("Btn_ContestOk"):
                {
                    Transform parentTrans = button.transform.parent;

                    GlobalHelper.FindChildGameObject(parentTrans.transform, "ContestMsgBG",true).SetActive(false);
                    GlobalHelper.FindChildGameObject(parentTrans.transform, "ContestMsgTxt",true).SetActive(false);
                    GlobalHelper.FindChildGameObject(parentTrans.transform, "Btn_ContestOk",true).SetActive(false);
                    
                }
                break;

            case ("Facebook"):
                {
                    MeldeLia.PrivadorFb.Instance.FbShare();
                    PrivadorAnalytics.GetInstance().LogEvent("Facebook button pressed");
                }
                break;
            case ("Twitter"):
                {
                    Application.OpenURL("http://studio.example/game/rdr.php?s=twitter");
                    Debug.Log("twitter button pressed");
                    PrivadorAnalytics.GetInstance().LogEvent("Twitter button pressed");
                }
                break;
            case "GoogleSignIn":
                // Clears any pending action before signing in or out.
                PrivadorGPGS.GetInstance().actionToPerform = PrivadorGPGS.ActionToPerform.None;
                Debug.Log("worked");
                // The label comes from SetGPGSButtnText, so "Sign In" means not authenticated and
                // "Sign Out" means authenticated.
                if (googleText.text == "Sign In")
                {
                   
                    PrivadorGPGS.GetInstance().Login();
                }
                else if (googleText.text == "Sign Out")
                {
                    PrivadorGPGS.GetInstance().SignOut();
                }
                break;
			}
    }

    /// <summary>
    /// Raises the value change event.
    /// </summary>
    /// <param name="value">If set to <c>true</c> value.</param>
    /// <param name="toggle">Toggle.</param>
    public void OnValueChange(bool value, Toggle toggle)
    {
        switch (toggle.name)
        {
            case ("Sound"):
                {
                    // One toggle drives both music and SFX mute. Both are persisted for
                    // AudioManager.Awake, and OnEnable reads the toggle state back from MuteMusic.
                    AudioManager.Instance.MuteMusic = AudioManager.Instance.MuteSFX =  value;

                    string sound = "ON";
                    if (!value)
                    { 
                        sound = "OFF";
                    }             

                    Privador.SaveManager.SetBool("MuteMusic", value);
                    Privador.SaveManager.SetBool("MuteSFX", value);
                    PrivadorAnalytics.GetInstance().LogEvent("Settings button pressed and is in " + sound + " state");
                }
                break;
            case ("Arcade"):
                {
                    // Only switching a toggle on navigates; switching one off does nothing.
                    if (value)
                        UIScreenManager.Instance.GoToScreen(UIEnums.UIScreenID.Arcade,true);
                }
                break;
            case ("DeathMatch"):
                {
                    if (value)
                        UIScreenManager.Instance.GoToScreen(UIEnums.UIScreenID.Tournament,true);
                }
                break;
            case ("Store"):
                {
                    if (value)
                        UIScreenManager.Instance.GoToScreen(UIEnums.UIScreenID.Store,true);
                }
                break;                
            default:
                break;
        }
    }
    public void SetGPGSButtnText()
    {
        // Uses Unity's Social API to check whether the local user is signed in.
        if (Social.Active.localUser.authenticated)
        {
            googleText.text = "Sign Out";
        }
        else
        {
            googleText.text = "Sign In";
        }
    }

    /// <summary>
    /// Swaps the button sprite, text colour and shadow colour by val, then stops the click sound on
    /// that button.
    /// </summary>
    void HighLight(Button b, bool val)
    {
        b.image.sprite = val ? highlightSprite : normalSprite;
        b.GetComponentInChildren<Text>().color = val ? new Color(255, 255, 255) : new Color(1, 1, 1);
        b.GetComponentInChildren<Shadow>().effectColor = val ? new Color(255, 255, 255, 0.501f) : new Color(1, 1, 1, 0.5019608f);
        SingleTon<AudioManager>.Instance.StopAudioClip(SingleTon<LevelAudioHolder>.Instance.buttonClick, b.gameObject.transform);
    }

    /// <summary>
    /// The three OnSelect handlers only write a log line.
    /// </summary>
    void OnSelectYes()
    {
        Debug.Log("YES Selected");
    }

    void OnSelectNo()
    {
        Debug.Log("NO selected");
    }

    void OnSelectCancel()
    {
        Debug.Log("Cancel Selected");
    }
}
