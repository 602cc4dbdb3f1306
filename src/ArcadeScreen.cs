/*
 * Drives the arcade character-select screen, where the left side always shows one fixed fighter
 * and the right side cycles through four opponents arranged around a rotating model group. On
 * enable it restores or resets both indices, applies highlight shaders, shows the matching models,
 * fills the stat bars and hands the chosen fighters to the game manager. Arrow buttons step the
 * right-side index, rotate the group 90 degrees and show a price lock when the save string marks
 * that slot as locked. Unlock buttons check the coin balance and open a yes/no popup; a yes
 * deducts coins, rewrites the saved unlock string, re-enables the fight button and checks
 * achievements.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using System.Collections;
using Privador;
using Privador.UI;
using static Privador.GameConsts;
using MeldeLia;
using Players = Privador.GameConsts.Enums.Players;
using GameType = Privador.GameConsts.Enums.GameType;
using PlayerAbilities = Privador.GameConsts.Enums.PlayerAbilities;

public class ArcadeScreen : UIScreen
{
    GameObject _player1Stats, _player2Stats;

    /// <summary>
    /// Lock overlay for the left side; its GameObject name is compared in UnlockPlayers to decide
    /// which side a purchase applies to.
    /// </summary>
    public GameObject lock1;
    public GameObject lock2;
    public GameObject lockPressedForInaPP;
    /// <summary>
    /// Both model lists are replaced in Awake by the UICharacter components found under the shared
    /// model groups, so their order must match listOfPlayers and the underscore-separated save
    /// slots.
    /// </summary>
    public List<UICharacter> firstPlayerChars = new List<UICharacter>();
    public List<UICharacter> secondPlayerChars = new List<UICharacter>();

    private string player1Selected;
    private string player2Selected;

    private GameObject _player1Models, _player2Models;
    private string _playerCharacterName = "Akira";
    /// <summary>
    /// Four opponent names indexed in step with secondPlayerChars and the unlock slots; the switch
    /// statements compare against these exact strings, so renaming one here breaks pricing and
    /// unlocking unless the cases change too.
    /// </summary>
    private string[] listOfPlayers = {"Johny" , "Ismail" , "Ganpat" , "Ghodpade"};

    private Text name1;
    private Text name2;

    int player1 = 0;
    int player2 = 0;

    /// <summary>
    /// Prices for the second, third and fourth names in listOfPlayers, in that order; the first
    /// name has no price and no lock.
    /// </summary>
    int[] charactersCoins = { 2500, 5000, 10000};

    int currentTickerCoins = 0;
    int targetTickerCoins = 0;
    Button fightButton;

    Vector3 rotPlayer1From, rotPlayer1To, rotPlayer2From, rotPlayer2To;
    bool isPlayer1RotatedClockwise, isPlayer1RotatedAntiClockwise, isPlayer2RotatedClockwise, isPlayer2RotatedAntiClockwise;
    /// <summary>
    /// Remember which unlock button opened the purchase popup, so YesEvent knows which side to
    /// unlock; at most one is true after a click.
    /// </summary>
    bool player1Unlockpressed = false, player2Unlockpressed = false;
    float time1 = 0;
    float time2 = 0;

    private YesEventDelegate yesEventCallBack;
    private static ArcadeScreen _instance;

    private static string _TwitterURL = "http://studio.example/Akira/rdr.php?s=twitter";

    private bool isFightButtonPressed { get; set; }

    /// <summary>
    /// True only between Awake and the first InitializePlayers call, so the first enable resets the
    /// selection while later enables restore the indices saved in OnDisable.
    /// </summary>
    bool _isInitial = false;
    Shader _playerShader;
    Shader _sideShader;
    Shader _lockShader;

    public bool startMoving = false;

    public GameObject dailyQuest;
    Text questDisplay;
    Image questImage;
    Color clr;

    public static ArcadeScreen GetInstance()
    {
        return _instance;
    }

    public override void Awake()
    {
        if (_instance == null)
        {
            _instance = this;
        }
        base.Awake();
        // An empty delegate makes the escape action do nothing on this screen.
        onEscape = delegate {};

        // A fresh save unlocks only slot 0, giving the string 1_0_0_0 with one slot per entry of
        // listOfPlayers.
        if (!SaveManager.HasKey("UnlockedCharacters"))
        {
            SaveManager.SetString("UnlockedCharacters", "1_0_0_0");
        }

        _player1Models = CommonElements.Instance.player1ModelGroup;
        _player2Models = CommonElements.Instance.player2ModelGroup;

        // Passing true includes inactive children, so models hidden by EnablePlayers are still
        // collected.
        firstPlayerChars = new List<UICharacter>(_player1Models.GetComponentsInChildren<UICharacter>(true));
        secondPlayerChars = new List<UICharacter>(_player2Models.GetComponentsInChildren<UICharacter>(true));

        _player1Stats = GlobalHelper.FindChildGameObject(this.transform, "Player1Stats", true);
        _player2Stats = GlobalHelper.FindChildGameObject(this.transform, "Player2Stats", true);

        _sideShader = CommonElements.Instance.sideShader;
        _playerShader = CommonElements.Instance.playerShader;
        _lockShader = CommonElements.Instance.lockShader;

        name1 = GlobalHelper.FindChildGameObject(this.transform, "Player1Name", true).GetComponent<Text>();
        name2 = GlobalHelper.FindChildGameObject(this.transform, "Player2Name", true).GetComponent<Text>();

        fightButton = transform.Find("Panel/Fight").GetComponent<Button>();
        questDisplay = dailyQuest.transform.FindChild("DailyChallenge/Image/Text").GetComponent<Text>();
        questImage = dailyQuest.transform.FindChild("DailyChallenge").GetComponent<Image>();
        clr = questDisplay.color;

        // Runs once in Awake, so the field of view is chosen from the camera aspect at wake time
        // only.
        CheckScreenResolution();

        _isInitial = true;
    }

    void InitializePlayers()
    {
        // Unity calls OnEnable right after Awake, so the first enable takes this branch and puts
        // both groups at fixed starting angles; rotPlayer2To is seeded from them so later
        // 90-degree swipes add to the right base angle.
        if (_isInitial)
        {
            player1 = 0;
            player2 = 0;
            _player1Models.transform.eulerAngles = new Vector3(0, 0, 0);
            _player2Models.transform.eulerAngles = new Vector3(0, 45, 0);
            rotPlayer1To = _player1Models.transform.eulerAngles;
            rotPlayer2To = _player2Models.transform.eulerAngles;
            if (lock1)
            {
                lock1.SetActive(false);
            }

            if (lock2)
            {
                lock2.SetActive(false);
            }
        }
        else
        {
            // Restores the indices that OnDisable stored on the main menu, so returning to the
            // screen keeps the previous choice; the model rotations are left as they were.
            player1 = MainMenu.Instance.ArcadePlayer1Index;
            player2 = MainMenu.Instance.ArcadePlayer2Index;
        }

        player1Selected = listOfPlayers[player1];
        player2Selected = listOfPlayers[player2];

        SetShader(_playerShader, firstPlayerChars[player1].gameObject);
        SetShader(_playerShader, secondPlayerChars[player2].gameObject);
        // The next opponent around the ring gets the side shader as a preview; for index 3
        // GetNextIndex wraps to 0.
        SetShader(_sideShader, secondPlayerChars[GetNextIndex(player2)].gameObject);

        // Passing the same index twice shows a single model on the left side.
        EnablePlayers(player1, player1, firstPlayerChars);
        EnablePlayers(player2, GetNextIndex(player2), secondPlayerChars);

        name1.text = _playerCharacterName;
        name2.text = listOfPlayers[player2];

        DisplayStats(_player1Stats, player1);
        DisplayStats(_player2Stats, player2);

        LoadPlayer1(player1);
        LoadPlayer2(player2);
        _isInitial = false;
    }

    int GetNextIndex(int index)
    {
        if (index == 3)
        {
            index = 0;
        }
        else
        {
            index = index + 1;
        }

        return index;
    }

    void OnEnable()
    {
        // Models must be active before InitializePlayers touches their transforms and shaders;
        // OnDisable hides the right-side group again.
        OnEnableLoadPlayers();
        InitializePlayers();
    }

    IEnumerator AddWinnerName()
    {
        if(SingleTon<LeaderboardContestManager>.Instance )
        {
            while(string.IsNullOrEmpty(SingleTon<LeaderboardContestManager>.Instance.contestInfo.playerName))
            {
                yield return null;
            }
            listOfPlayers[3] = SingleTon<LeaderboardContestManager>.Instance.contestInfo.playerName;
        }
      
        yield return null;
    }

    void Start()
    {
        // Both sides start enabled on the level selection screen, and the fight button is
        // refreshed from those flags.
        if (LevelSelection.GetInstance() != null)
        {
            LevelSelection.GetInstance().player1Enabled = true;
            LevelSelection.GetInstance().player2Enabled = true;
            LevelSelection.GetInstance().ShowFightButtonLvlSel();
        }
        Debug.Log("quest" + questDisplay.text);
    }

    public override void Update()
    {
        // Each frame moves every right-side model a fraction (deltaTime × 0.5) of the remaining
        // gap toward the group's local position, so the motion eases out and never quite lands on
        // the target.
        if (startMoving)
        {
            foreach (UICharacter player in secondPlayerChars)
            {
                player.transform.localPosition = Vector3.Lerp(player.transform.localPosition, _player2Models.transform.localPosition, Time.deltaTime * 0.5f);
            }
        }

        Vector3 fwd = transform.TransformDirection(Vector3.forward);
        if (Physics.Raycast(transform.position, fwd, 10))
            print("There is something in front of the object!");

        base.Update();
    }

    /// <summary>
    /// Shows the models at index1 (idle animation on) and index2 (idle off) and hides every other
    /// model in the list, then updates the stats panel and name label for that side.
    /// </summary>
    void EnablePlayers(int index1, int index2, List<UICharacter> listOfChars)
    {
        // When index1 is the last entry, the preview wraps to 0; this lets callers pass index1 + 1
        // without overflowing, e.g. with four models index 3 previews index 0.
        if (index1 == listOfChars.Count - 1)
        {
            index2 = 0;
        }

        SetShader(_playerShader, listOfChars[index1].gameObject);
        // Reference comparison on the list decides the side: only the right side gets a
        // side-shaded preview and a name from listOfPlayers, while the left name is always the
        // fixed character name.
        if (listOfChars != firstPlayerChars)
        {
            SetShader(_sideShader, listOfChars[index2].gameObject);
        }

        if (listOfChars == firstPlayerChars)
        {
            DisplayStats(_player1Stats, index1);
            name1.text = _playerCharacterName;
        }
        else
        {
            DisplayStats(_player2Stats, index1);
            name2.text = listOfPlayers[index1];
        }

        for (int i = 0; i < listOfChars.Count; i++)
        {
            if (i == index1 || i == index2)
            {
                listOfChars[i].EnablePlayer(true);
                if (i == index1)
                {
                    listOfChars[i].SetToIdle(true);
                }
                else
                {
                    listOfChars[i].SetToIdle(false);
                }
            }
            else
            {
                listOfChars[i].EnablePlayer(false);
            }
        }
    }

    /// <summary>
    /// Interpolates from the rotation at call time to the target Euler angles over roughly the
    /// given seconds; rate is the progress per second, so 0.2 s gives 5 per second and about a
    /// fifth of a second of frames.
    /// </summary>
    IEnumerator Rotate(GameObject playersObj, Vector3 toRotation, float time)
    {
        float t = 0;
        float rate = 1 / time;
        Quaternion fromRotation = playersObj.transform.rotation;

        Quaternion toRot = Quaternion.Euler(toRotation);

        while (t < 1)
        {
            t += Time.deltaTime * rate;

            playersObj.transform.rotation = Quaternion.Lerp(fromRotation, toRot, t);

            yield return null;
        }
        // Snaps to the exact target because the last step usually overshoots t = 1.
        playersObj.transform.rotation = toRot;

    }

    public override void OnClick(Button button)
    {
        // The base class runs first; the switch then acts on the button's GameObject name, so
        // renaming a button in the scene silently disables its case.
        base.OnClick(button);

        switch (button.name)
        {
            case "Fight":
                SingleTon<GameManager>.Instance.gameType = GameType.Arcade;
                // The game type is set before LoadLevel so the loaded level sees arcade mode.
                SingleTon<GameManager>.Instance.LoadLevel();
                isFightButtonPressed = true;
                PrivadorAnalytics.GetInstance().LogEvent("Arcade : player 1 = " + SingleTon<GameManager>.Instance.player1 + " player 2 = " + SingleTon<GameManager>.Instance.player2);
                PrivadorAnalytics.GetInstance().LogEvent("Arcade fight button pressed");

                break;

            // Both arrow cases change only the right-side opponent; the left side has no swipe
            // handler.
            case "LeftArrow1":
                PlayerSelectionSwipe(-1);
                break;

            case "RightArrow1":
                PlayerSelectionSwipe(1);
                break;

            case "UnlockPlayer1":
                Debug.Log("Player1" + player1);
                // The flags are set after the popup is shown; YesEvent reads them when the popup's
                // yes callback runs, to unlock the matching side.
                CheckForEnoughCoins(player1, lock1);
                player1Unlockpressed = true;
                player2Unlockpressed = false;
                break;

            case "UnlockPlayer2":
                CheckForEnoughCoins(player2, lock2);

                player2Unlockpressed = true;
                player1Unlockpressed = false;
                break;
            case "Btn_Credits":
                if (CreditsScreen.Instance)
                {
                    CreditsScreen.Instance.EnableScreen(true);
                }
                break;
        }
    }

    void CheckForEnoughCoins(int playerIndex , GameObject playerLockObject)
    {
        // The first name in listOfPlayers has no case, so pressing unlock on it shows no popup;
        // other names pick their price from charactersCoins by position.
        switch (listOfPlayers[playerIndex])
        {
            case "Ismail":
                int price = charactersCoins[0];
                if (SingleTon<GameManager>.Instance.HasEnoughCoins(price))
                {
                    UIPopUpManager.Instance.ShowPopup("Would you like to buy this character?", YesEvent, NoEvent);
                }
                else
                {
                    UIPopUpManager.Instance.ShowPopup("Insufficient coins", 1f);
                }
                break;
            case "Ganpat":
                price = charactersCoins[1];
                if (SingleTon<GameManager>.Instance.HasEnoughCoins(price))
                {
                    UIPopUpManager.Instance.ShowPopup("Would you like to buy this character?", YesEvent, NoEvent);
                }
                else
                {
                    UIPopUpManager.Instance.ShowPopup("Insufficient coins", 1f);
                }
                break;
            case "Ghodpade":
                price = charactersCoins[2];
                if (SingleTon<GameManager>.Instance.HasEnoughCoins(price))
                {
                    UIPopUpManager.Instance.ShowPopup("Would you like to buy this character?", YesEvent, NoEvent);
                }
                else
                {
                    UIPopUpManager.Instance.ShowPopup("Insufficient coins", 1f);
                }
            break;
        }
    }

    void PlayerSelectionSwipe(int direction)
    {
        if (direction < 0)
        {
            // Wraps the index in both directions, e.g. left from 0 gives 3 and right from 3 gives
            // 0.
            player2 = player2 == 0 ? listOfPlayers.Length - 1 : player2 - 1;
        }
        else
        {
             player2 = player2 < listOfPlayers.Length - 1 ? player2 + 1 : 0;
        }

        // Each step turns the ring a quarter turn, with right subtracting 90 degrees from the
        // target yaw and left adding 90, so four steps return it to its start angle.
        rotPlayer2To.y -= direction * 90;

        // The lock is hidden first and shown again only if the new slot is locked, so no stale
        // price stays on screen.
        lock2.SetActive(false);

        // player2 + 1 may equal the list length; EnablePlayers resets it to 0 in that case.
        EnablePlayers(player2, player2 + 1, secondPlayerChars);
        if (!IsCharacterUnlocked(player2))
        {
            lock2.SetActive(true);

            setPlayerLockText(player2, lock2);
            // A locked opponent disables the right side on the level selection screen, and the
            // fight button is refreshed from that flag below; the game manager keeps its previous
            // opponent until an unlocked one is chosen.
            LevelSelection.GetInstance().player2Enabled = false;
        }
        else
        {
            LoadPlayer2(player2);
            LevelSelection.GetInstance().player2Enabled = true;
            LevelSelection.GetInstance().player1Enabled = true;
        }
        LevelSelection.GetInstance().ShowFightButtonLvlSel();
        player2Selected = listOfPlayers[player2];

        // Runs as a coroutine, so the index, shaders and lock update immediately while the ring
        // turns over the following frames.
        StartCoroutine(Rotate(_player2Models, rotPlayer2To, 0.2f));

    }

    /// <summary>
    /// Completes a purchase: hides the lock, subtracts the price by adding a negative amount,
    /// records the unlock, then enables that side on level selection. Only when the other side's
    /// slot is also unlocked does it load the fighter into the game manager and switch to the
    /// normal shader.
    /// </summary>
    void UnlockPlayers(int playerNum , GameObject playerLockObject)
    {
        switch (listOfPlayers[playerNum])
        {
            case "Ismail":
                playerLockObject.SetActive(false);
                SingleTon<GameManager>.Instance.AddCoins(-charactersCoins[0]);
                CharacterUnlocked(Players.Ismail);

                if (playerLockObject.name == "UnlockPlayer1")
                {
                    if (IsCharacterUnlocked(player2))
                    {
                        LevelSelection.GetInstance().player1Enabled = true;
                        LevelSelection.GetInstance().ShowFightButtonLvlSel();
                        LoadPlayer1(player1);

                        SetShader(_playerShader, firstPlayerChars[player1].gameObject);
                    }
                    else
                    {
                        LevelSelection.GetInstance().player1Enabled = true;
                        LevelSelection.GetInstance().ShowFightButtonLvlSel();
                    }

                }
                else if (playerLockObject.name == "UnlockPlayer2")
                {
                        if (IsCharacterUnlocked(player1))
                        {
                            LevelSelection.GetInstance().player2Enabled = true;
                            LevelSelection.GetInstance().ShowFightButtonLvlSel();
                            LoadPlayer2(player2);

                            SetShader(_playerShader, secondPlayerChars[player2].gameObject);
                        }
                    else
                    {
                        LevelSelection.GetInstance().player2Enabled = true;
                        LevelSelection.GetInstance().ShowFightButtonLvlSel();
                    }
                }
                break;
            case "Ganpat":
                playerLockObject.SetActive(false);
                SingleTon<GameManager>.Instance.AddCoins(-charactersCoins[1]);
                CharacterUnlocked(Players.Ganpat);
                if (playerLockObject.name == "UnlockPlayer1")
                {
                    if (IsCharacterUnlocked(player2))
                    {
                        LevelSelection.GetInstance().player1Enabled = true;
                        LevelSelection.GetInstance().ShowFightButtonLvlSel();
                        SetShader(_playerShader, firstPlayerChars[player1].gameObject);
                        LoadPlayer1(player1);
                    }
                    else
                    {
                        LevelSelection.GetInstance().player1Enabled = true;
                        LevelSelection.GetInstance().ShowFightButtonLvlSel();
                    }

                }
                else if (playerLockObject.name == "UnlockPlayer2")
                {

                    if (IsCharacterUnlocked(player1))
                    {
                        LevelSelection.GetInstance().player2Enabled = true;
                        LevelSelection.GetInstance().ShowFightButtonLvlSel();
                        SetShader(_playerShader, secondPlayerChars[player2].gameObject);
                        LoadPlayer2(player2);
                    }
                    else
                    {
                        LevelSelection.GetInstance().player2Enabled = true;
                        LevelSelection.GetInstance().ShowFightButtonLvlSel();
                    }
                }
                break;
            case "Ghodpade":
                playerLockObject.SetActive(false);
                SingleTon<GameManager>.Instance.AddCoins(-charactersCoins[2]);
                CharacterUnlocked(Players.Ghodpade);
                if (playerLockObject.name == "UnlockPlayer1")
                {
                    if (IsCharacterUnlocked(player2))
                    {
                        LevelSelection.GetInstance().player1Enabled = true;
                        LevelSelection.GetInstance().ShowFightButtonLvlSel();
                        SetShader(_playerShader, firstPlayerChars[player1].gameObject);
                        LoadPlayer1(player1);
                    }
                    else
                    {
                        LevelSelection.GetInstance().player1Enabled = true;
                        LevelSelection.GetInstance().ShowFightButtonLvlSel();
                    }

                }
                else if (playerLockObject.name == "UnlockPlayer2")
                {

                    if (IsCharacterUnlocked(player1))
                    {
                        LevelSelection.GetInstance().player2Enabled = true;
                        LevelSelection.GetInstance().ShowFightButtonLvlSel();
                        SetShader(_playerShader, secondPlayerChars[player2].gameObject);
                        LoadPlayer2(player2);
                    }
                    else
                    {
                        LevelSelection.GetInstance().player2Enabled = true;
                        LevelSelection.GetInstance().ShowFightButtonLvlSel();
                    }
                }
                break;
        }
    }

    /// <summary>
    /// Writes the price into the lock's child named Text; the first name has no case and leaves the
    /// text unchanged.
    /// </summary>
    void setPlayerLockText(int playerNum , GameObject playerLockObject)
    {
        switch (listOfPlayers[playerNum])
        {
            case "Ismail":
                playerLockObject.transform.Find("Text").GetComponent<Text>().text = charactersCoins[0].ToString();
                break;
            case "Ganpat":
                playerLockObject.transform.Find("Text").GetComponent<Text>().text = charactersCoins[1].ToString();
                break;
            case "Ghodpade":
                playerLockObject.transform.Find("Text").GetComponent<Text>().text = charactersCoins[2].ToString();
                break;
        }
    }

    /// <summary>
    /// Stores the chosen model's player name on the game manager, which the Fight case reads for
    /// the match and the analytics log.
    /// </summary>
    public void LoadPlayer1(int player1)
    {
        SingleTon<GameManager>.Instance.player1 = firstPlayerChars[player1].playerName;
    }

    public void LoadPlayer2(int player2)
    {
        SingleTon<GameManager>.Instance.player2 = secondPlayerChars[player2].playerName;
    }

    public void CharacterUnlocked(Players PlayerName)
    {
        // The saved string holds one "1" or "0" per slot, separated by underscores; the slot
        // written is the enum's underlying value minus two, e.g. a value of 3 writes slot 1 and
        // turns 1_0_0_0 into 1_1_0_0.
        String[] values = SaveManager.GetString("UnlockedCharacters").Split('_');
        values[PlayerName.GetHashCode() - 2] = "1";

        // The rebuilt string always starts with "1", so slot 0 stays unlocked whatever was saved
        // there.
        string str = "1";
        for (int i = 1; i < values.Length; i++)
        {
            str = str + "_" + values[i];
        }
        SaveManager.SetString("UnlockedCharacters", str);
    }

    void OnDisable()
    {
        // Hides the right-side models and stores both indices on the main menu, so the next
        // OnEnable can restore them.
        if(_player2Models)
        {
            _player2Models.SetActive(false);
        }
        Debug.Log("destoryed ");
        if (MainMenu.Instance)
        {
            MainMenu.Instance.ArcadePlayer1Index = player1;
            MainMenu.Instance.ArcadePlayer2Index = player2;
        }
    }

    void OnEnableLoadPlayers()
    {
        _player1Models.SetActive(true);
        _player2Models.SetActive(true);
    }

    /// <summary>
    /// Swaps the shader on the body and on any gloves, shorts and pants child found under the
    /// model; the body child is required, the others are optional.
    /// </summary>
    void SetShader(Shader shaderApplied,GameObject player)
    {
        Renderer body, glove = null, shorts = null, hair = null, pants_nat = null ;
        body = GlobalHelper.FindChildGameObject(player.transform, "Body_geo", true).GetComponent<Renderer>();
        if (GlobalHelper.FindChildGameObject(player.transform, "Gloves_geo", true) != null)
        {
            glove = GlobalHelper.FindChildGameObject(player.transform, "Gloves_geo", true).GetComponent<Renderer>();
        }
        if (GlobalHelper.FindChildGameObject(player.transform, "Short_geo", true) != null)
        {
            shorts = GlobalHelper.FindChildGameObject(player.transform, "Short_geo", true).GetComponent<Renderer>();
        }
		if (GlobalHelper.FindChildGameObject(player.transform, "Pnat_geo", true) != null)
		{
			pants_nat = GlobalHelper.FindChildGameObject(player.transform, "Pnat_geo", true).GetComponent<Renderer>();
		}

        // Only models whose name contains this token have a separate hair mesh that needs the
        // shader too.
        if (player.name.Contains("Khaleed"))
        {
            hair = GlobalHelper.FindChildGameObject(player.transform, "AI_hair_03", true).GetComponent<Renderer>();
            hair.sharedMaterial.shader = shaderApplied;
        }

        // sharedMaterial changes the material asset itself, so every renderer using that material
        // shows the new shader, not just this model.
        body.sharedMaterial.shader = shaderApplied;
        if (glove != null)
        {
            glove.sharedMaterial.shader = shaderApplied;
        }
        if (shorts != null)
        {
            shorts.sharedMaterial.shader = shaderApplied;
        }

		if (pants_nat)
		{
			pants_nat.sharedMaterial.shader = shaderApplied;
		}
    }

    private bool IsCharacterUnlocked( int playerIndex)
    {
        // Reads the slot at the opponent's index in the saved list, e.g. index 2 in 1_1_0_0 is "0"
        // and therefore locked.
        string[] values = SaveManager.GetString("UnlockedCharacters").Split('_');
        if (values[playerIndex] == "1")
        {
            return true;
        }
        return false;
    }

    private void DisplayStats(GameObject playerStats , int playerNum)
    {
        // The left panel always shows the stats of this fixed fighter; the right panel uses the
        // selected opponent's player name.
        Players tempPlayerName = Players.Akira;
        if (playerStats != _player1Stats)
        {
            tempPlayerName = secondPlayerChars[playerNum].playerName;            
        }

        // Each child of the stats panel is one ability bar: child i shows ability i + 1, using the
        // first value returned for that ability as both its label and its fill.
        for (int i = 0; i < playerStats.transform.childCount; i++)
        {
            float currVal = 0;
            GameObject obj = playerStats.transform.GetChild(i).gameObject;
            string[] abilityVals = SingleTon<PlayerXPSaveSystem>.Instance.GetAbilityVals(tempPlayerName, (PlayerAbilities)(i + 1));

            StartCoroutine(LerpStatsBar(obj,abilityVals[0]));
            obj.transform.FindChild("Text").GetComponent<Text>().text = abilityVals[0];
        }
    }

    /// <summary>
    /// Fills the bar from its current amount to the value divided by 10, e.g. "7" gives 0.7; a rate
    /// of 2 completes the fill in about half a second.
    /// </summary>
    private IEnumerator LerpStatsBar(GameObject stats , string val)
    {
        float rate = 2f;
        float t = 0;
        float currentAmt = stats.transform.FindChild("Image").GetComponent<Image>().fillAmount ;
        // System.Convert.ToSingle throws on text that isn't a number, so ability values must be
        // numeric strings.
        float targetAmt = System.Convert.ToSingle(val) / 10;
        while (t < 1)
        {
            t += Time.deltaTime * rate;
            stats.transform.FindChild("Image").GetComponent<Image>().fillAmount = Mathf.Lerp(currentAmt, targetAmt, t);
            yield return null ;
        }
        stats.transform.FindChild("Image").GetComponent<Image>().fillAmount = targetAmt;
    }

    public void YesEvent()
    {
        Debug.Log("do u want to buy: Yes ");
        // Only the side whose unlock button was pressed last is unlocked, and its flag is cleared
        // so a second yes does nothing for that side.
        if (player1Unlockpressed)
        {
            UnlockPlayers(player1, lock1);
            player1Unlockpressed = false;
        }
        else if (player2Unlockpressed)
        {
            UnlockPlayers(player2, lock2);
            player2Unlockpressed = false;
        }
        CheckAchievements();
    }

    public void NoEvent()
    {
        Debug.Log("do u want to buy: No ");
    }

    public void CheckScreenResolution()
    {
        Debug.Log("camera aspect " + Camera.main.aspect);
        // Wider screens get a narrower field of view, e.g. 16:9 (about 1.78) gives 30 and 4:3
        // (about 1.33) gives 35.
        if (Camera.main.aspect >= 1.5)
        {
            Camera.main.fieldOfView = 30;
        }
        else
        {
            Camera.main.fieldOfView = 35;
        }
    }

    private bool IsAllCharactersUnlocked()
    {
        // Any "0" anywhere in the saved string counts as a locked slot.
        return  (!SaveManager.GetString("UnlockedCharacters").Contains("0"));
    }


    /// <summary>
    /// Tracks the first achievement after every confirmed purchase, and the second only once every
    /// slot in the saved string is unlocked.
    /// </summary>
    private void CheckAchievements()
    {
        // Achievement : One More
        SingleTon<AchievementTracker>.Instance.TrackAchievement("One More", false);


        // Achievement : Massive
        if (IsAllCharactersUnlocked())
        {
            SingleTon<AchievementTracker>.Instance.TrackAchievement("Massive", false);
        }

    }
}
