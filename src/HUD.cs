/*
 * Runs the in-fight HUD: round timer, health bars, special-move meters, power-up panel, win
 * markers, combo popups, the VS splash and the tutorial panel. Other game code drives it through
 * the static Instance with calls such as UpdatePlayerHealthBar, UpateFightTimer and
 * FillSpecialMoveMeter. Start gathers the health bars and the player-properties panel and installs
 * the Escape handler, so methods that use those must run after Start. ShowGameOver hands the
 * result to GameOverScreen through its static field before switching screens, and updates XP at
 * most once per Start.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using Privador;
using static Privador.GameConsts;
using Privador.UI;
using UnityEngine.EventSystems;


public class HUD : UIScreen {
    public Camera cam;
    public GameObject cubePosition;
    public Text roundTimer;
    public GameObject pauseButton;
    public GameObject powerUpPanel;
    /// <summary>
    /// Public fields are assigned in the inspector, and methods below use them without null checks
    /// unless a check is shown.
    /// </summary>
    public bool isDamaged = false;
    public Button b;
    public GameObject gameOver;
    public Image vsImage;
    public GameObject tapToSkipText;
    public Text touchToFightText;

    public SpecialMoveButton[] specialMoveButtons;

    /// <summary>
    /// Keeps ShowGameOver from updating player XP more than once; Start clears it.
    /// </summary>
    bool _isXPUpdated = false;

    PlayerPropertiesUI _playerProperties;

    public TutorialUI tutorialUI;

    public List<PlayerHealthbarUI> playerHealthBars = new List<PlayerHealthbarUI>();

    public GameObject[] displayWinImage;

    public bool IsTimerBelowTen { get; set; }
    public bool CanShowSpecialMoveButton { get; set; }

    // Singleton

    static HUD _instance;
    public static HUD Instance { get { return _instance; } }

    #region Lifecycle Event
    public override void Awake() {
        base.Awake();
        _instance = this;
    }
    void OnEnable() {
    }
    void Everyplay_RecordingStarted() {
    }
    // Use this for initialization
    void Start() {
        _isXPUpdated = false;

        // Passing true includes inactive children, so bars hidden at start can still be updated
        // and switched on later by EnableHUDElements.
        playerHealthBars = new List<PlayerHealthbarUI>(GetComponentsInChildren<PlayerHealthbarUI>(true));
        _playerProperties = GlobalHelper.FindChildGameObject(transform, "PlayerProperties", true).GetComponent<PlayerPropertiesUI>();

        IsTimerBelowTen = false;
        // Escape first closes an open description popup and stops there. Otherwise it opens the
        // pause menu, but only while the game is not already paused.
        onEscape = delegate {
            if(SingleTon<HudUIDescription>.Instance.IsAnyPopUpActive())
            {
                SingleTon<HudUIDescription>.Instance.Close();
                return;
            }
            if (SingleTon<GameManager>.Instance.gameState != GameManager.GameState.Paused) {
                Button button = GetButton("Pause", true);
                OnClick(button);
            }
        };
    }

    /// <summary>
    /// The pause argument is not read, so both losing and regaining focus open the pause menu when
    /// the game is not paused and no popup is open.
    /// </summary>
    public void OnApplicationPause(bool pause)
    {
        if(SingleTon<GameManager>.Instance.gameState != GameManager.GameState.Paused && !SingleTon<HudUIDescription>.Instance.IsAnyPopUpActive())
        {
            Button button = GetButton("Pause", true);
            OnClick(button);
        }
    }
    #endregion

    public override void OnClick(Button button) {
        base.OnClick(button);
        switch (button.name) {
            case "Pause":
                {
                    // The pause menu only opens while LevelManager.CanContinuePlay is true.
                    // Otherwise a pause click does nothing.
                    if (SingleTon<LevelManager>.Instance.CanContinuePlay) {
                        UIScreenManager.Instance.GoToScreen(UIEnums.UIScreenID.PauseMenu, false);
                    }
                }
                break;

            case "GameOver":
                UIScreenManager.Instance.GoToScreen(UIEnums.UIScreenID.GameOver, false);
                break;

            case "Action":
                Debug.Log("action");
                break;

            case "Restart":
                // Reloads the scene that is currently loaded, by its build index.
                Application.LoadLevel(Application.loadedLevel);
                break;

            // Order matters here: close any description popup, play the click sound, deploy the
            // move, empty both players' meters, then turn off the SpecialAttack power-up if it was
            // on.
            case "SP_Move":
            {
                if(SingleTon<HudUIDescription>.Instance)
                {
                    SingleTon<HudUIDescription>.Instance.Close();
                }
                SingleTon<AudioManager>.Instance.Play(SingleTon<LevelAudioHolder>.Instance.buttonClick, transform);
                SingleTon<LevelManager>.Instance.DeploySpecialMove();
                ResetSpecialMove(GameConsts.Enums.PlayerType.Player1);
                ResetSpecialMove(GameConsts.Enums.PlayerType.Player2);
                if (SingleTon<GameManager>.Instance.IsPowerUpEnabled(GameConsts.Enums.PowerupFlags.SpecialAttack)) {
                    SingleTon<GameManager>.Instance.DisablePowerUp(GameConsts.Enums.PowerupFlags.SpecialAttack);
                }
            }
            break;
        }
    }

    public void ShowTournamentFixure(bool val) {
        if (val) {
            UIScreenManager.Instance.GoToScreen(UIEnums.UIScreenID.TournametFixure, false);            
        }
        else {
            UIScreenManager.Instance.GoToScreen(UIEnums.UIScreenID.HUD, true);
        }
    }


    public override void Update() {
        base.Update();
    }
    void QuitYesEvent() {
        Application.Quit();
    }

    /// <summary>
    /// The static type must be set before GoToScreen, because GameOverScreen reads it when it is
    /// enabled.
    /// </summary>
    public void ShowGameOver(GameConsts.Enums.GameOverState gameOverState) {
        GameOverScreen.gameOverType = gameOverState;
        UIScreenManager.Instance.GoToScreen(UIEnums.UIScreenID.GameOver, true);

        if (!_isXPUpdated) {
            // Update XP.
            SingleTon<PlayerXPSystem>.Instance.UpdatePlayerXP();
            _isXPUpdated = true;
        }
    }

    /// <summary>
    /// Only active bars of the matching player are updated and shaken; hidden bars keep their old
    /// value.
    /// </summary>
    public void UpdatePlayerHealthBar(int val, int maxHealth, GameConsts.Enums.PlayerType playerType) {
        foreach (PlayerHealthbarUI healthbar in playerHealthBars) {
            if (healthbar.playerType == playerType && healthbar.gameObject.activeSelf) {
                healthbar.UpdateHealthBar(val, maxHealth);
                healthbar.StartHealthBarShake();
            }
        }
    }

    /// <summary>
    /// The text must be a whole number of seconds, because int.Parse throws on anything else. 75
    /// becomes "1 : 15" (minutes unpadded, seconds padded to two digits).
    /// </summary>
    public void UpateFightTimer(string text) {
        int numSeconds = int.Parse(text);
        string currentSeconds = (numSeconds % 60).ToString("00");
        string minutes = (numSeconds / 60).ToString();
        if (roundTimer) {
            roundTimer.color = new Color(255f, 255f, 255f, 255f);
            roundTimer.text = minutes + " : " + currentSeconds;
        }

        // Blinking points effect
        if (IsTimerBelowTen) {
            Color textColor = roundTimer.color;	// get the ui color
            textColor.a = Mathf.Round(Mathf.PingPong(Time.time * 2, 1));
            textColor.r = 1;
            textColor.b = 0;
            textColor.g = 0;

            roundTimer.color = textColor; 	// set the ui color

            IsTimerBelowTen = false;
        }
    }


    #region VS Splash
    public void ShowVs() {
        // Started by name, so StopCoroutine("ShowVsImage") can stop it.
        StartCoroutine("ShowVsImage");
    }

    IEnumerator ShowVsImage() {
        vsImage.gameObject.SetActive(true);
        // The image shrinks from scale 10 to 1 over 1 / rate = 0.5 s, holds for 1 s, and then
        // shows the "touch to fight" text. Lerp clamps t at 1, so the last frame already lands on
        // toScale.
        vsImage.transform.localScale = new Vector3(10, 10, 10);
        Vector3 originalScale = vsImage.transform.localScale;
        Vector3 toScale = new Vector3(1, 1, 1);
        float t = 0;
        float rate = 2;
        while (t < 1) {
            t += Time.deltaTime * rate;
            vsImage.transform.localScale = Vector3.Lerp(originalScale, toScale, t);
            yield return null;
        }
        yield return new WaitForSeconds(1f);
        vsImage.transform.localScale = toScale;

        touchToFightText.gameObject.SetActive(true);
    }

    public bool IsTapToSkipActive() {
        return tapToSkipText.activeSelf;
    }
    #endregion

    public void SetTapToSkipActive(bool val) {
        tapToSkipText.SetActive(val);
    }

    public void EnableHUDElements(bool val) {
        if (roundTimer) {
            roundTimer.transform.parent.gameObject.SetActive(val);
        }
        pauseButton.SetActive(val);
        powerUpPanel.SetActive(val);

        for (int i = 0; i < specialMoveButtons.Length; i++) {
            specialMoveButtons[i].gameObject.SetActive(val);
        }

        if (playerHealthBars.Count > 0) {
            foreach (PlayerHealthbarUI healthbar in playerHealthBars) {
                healthbar.gameObject.SetActive(val);

                // Each bar is set up again every time the HUD is shown, not when it is hidden.
                if (val) {
                    healthbar.Setup();
                }
            }
        }
    }

    public void ShowPowerUpTutorial() {
        if (powerUpPanel) {
            if (!powerUpPanel.activeSelf) {
                powerUpPanel.SetActive(true);
            }
            PowerEnable powerenable = powerUpPanel.GetComponent<PowerEnable>();
            if (powerenable) {
                powerenable.ShowPowerUpInfo();
            }
        }
    }


    public void FillSpecialMoveMeter(int damage, GameConsts.Enums.PlayerType playerType) {
        foreach (SpecialMoveButton spButton in specialMoveButtons) {
            if (spButton.playerType == playerType) {
                spButton.FillSpecialMove(damage);
            }
        }
    }

    public void ResetSpecialMove(GameConsts.Enums.PlayerType playerType) {
        foreach (SpecialMoveButton spButton in specialMoveButtons) {
            if (spButton.playerType == playerType) {
                spButton.Reset();
            }
        }
    }

    /// <summary>
    /// Only Player1 bars receive the booster, whatever the number of players.
    /// </summary>
    public void EnableHealthBoosterPowerUp(float val, bool value) {
        foreach (PlayerHealthbarUI healthbar in playerHealthBars) {
            if (healthbar.playerType == GameConsts.Enums.PlayerType.Player1) {
                healthbar.EnableHealthBooster(val, value);
            }
        }
    }
    #region Global API

    public bool IsPointerOverHUDElements()
    {
        // Checks whether the pointer is over any UI object the current EventSystem raycasts, not
        // just this HUD.
        return EventSystem.current.IsPointerOverGameObject();
    }

    #endregion

    #region PlayerProps
    public void ShowPlayerProps(GameConsts.Enums.Players player) {
        if (_playerProperties) {
            if (!_playerProperties.gameObject.activeSelf) {
                _playerProperties.gameObject.SetActive(true);
            }
            _playerProperties.FillPlayerProperties(player);
        }
    }

    public void DisablePlayerProps() {
        if (_playerProperties) {
            _playerProperties.gameObject.SetActive(false);
        }
    }
    #endregion

    public void EnableTutorialUI(bool val) {
        if(val)
        {
            if (MeldeLia.PrivadorAds.GetInstance())
            {
                MeldeLia.PrivadorAds.GetInstance().HideBanner();
            }
        }
        else
        {
            if (MeldeLia.PrivadorAds.GetInstance())
            {
                MeldeLia.PrivadorAds.GetInstance().ShowBanner();
            }
        }

        if (tutorialUI) {
            tutorialUI.gameObject.SetActive(val);
        }
    }

    /// <summary>
    /// Indices 0–1 mark wins for id 1 and 2–3 for id 2. The first call lights the lower slot and
    /// later calls the upper one. Id 3 lights both lower slots if neither is lit, otherwise both
    /// upper ones: with [0] lit and [2] not, it lights [1] and [3]. Other ids do nothing, and the
    /// array needs at least four entries.
    /// </summary>
    public void DisplayWins(int winId) {
        if (winId == 1) {
            if (!displayWinImage[0].activeSelf) {
                displayWinImage[0].SetActive(true);
            }
            else {
                displayWinImage[1].SetActive(true);
            }
        }
        else if (winId == 2) {
            if (!displayWinImage[2].activeSelf) {
                displayWinImage[2].SetActive(true);
            }
            else {
                displayWinImage[3].SetActive(true);
            }
        }
        else if (winId == 3) {
            if (!displayWinImage[0].activeSelf && !displayWinImage[2].activeSelf) {
                displayWinImage[0].SetActive(true);
                displayWinImage[2].SetActive(true);
            }
            else {
                displayWinImage[1].SetActive(true);
                displayWinImage[3].SetActive(true);
            }
        }
    }

    int comboTextNum = 0;
    public Text[] ComboText;
    /// <summary>
    /// Uses the first combo label whose Animator has IsOpen false. When all labels are open, the
    /// text is dropped.
    /// </summary>
    public void ShowComboText(string text, float duration) {
        for (int i = 0; i < ComboText.Length; i++)
        {
            if (!ComboText[i].GetComponent<Animator>().GetBool("IsOpen"))
            {
                StartCoroutine(ShowComboText(text, ComboText[i], duration));
                break;
            }
        }
    }

    /// <summary>
    /// The label is cleared 0.1 s after IsOpen goes false, while it is closing. Its slot counts as
    /// free again as soon as IsOpen is false.
    /// </summary>
    IEnumerator ShowComboText(string text, Text textUI, float duration) {
        textUI.text = text;
        textUI.GetComponent<Animator>().SetBool("IsOpen", true);
        yield return new WaitForSeconds(duration);
        textUI.GetComponent<Animator>().SetBool("IsOpen", false);
        yield return new WaitForSeconds(0.1f);
        textUI.text = string.Empty;
    }
}
