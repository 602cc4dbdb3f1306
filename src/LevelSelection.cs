/*
 * Drives a horizontal location picker. Drags set a swipe direction, and scrollbar changes map the
 * position to one of three scene slots. Every frame, the chosen slot becomes the game manager's
 * scene to load if its scene is available. Purchases are saved under "UnlockedLevels" as
 * underscore-separated "0"/"1" flags, one per location. Buying confirms through a popup and holds
 * the pending purchase in fields until the yes callback deducts coins, shows the location art and
 * starts its download.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Privador;
using static Privador.GameConsts;
using System.Collections.Generic;
using Privador.UI;

public class LevelSelection : MonoBehaviour, IBeginDragHandler, IEndDragHandler {
	private RectTransform panel;
	private ScrollRect scr;
	private float scrollValue;

	private Button fightButton;

	private GameObject loc2Lock;
	private GameObject loc3Lock;

	private float dragStartX;
	private float dragEndX;

	private Vector3 dragStartPos;
	private Vector3 dragEndPos;

	private int currentTickerCoins;
	private int targetTickerCoins;

	/// <summary>
	/// Set to 1 by a right-to-left drag and to -1 by a left-to-right drag; a drag that is too short
	/// leaves it unchanged.
	/// </summary>
	private int direction = 1;

	public Enums.Scenes currentLocation;

	public Image[] locationImages;
	public Sprite[] enabledSprites;

	/// <summary>
	/// The first instance to wake is kept; later instances never replace it.
	/// </summary>
	private static LevelSelection _instance = null;

	public bool player1Enabled;
	public bool player2Enabled;

	private GameObject coinImage;

	public static LevelSelection GetInstance() {
		return _instance;
	}

	void OnEnable() {
		// The lock objects are looked up again on every enable, before CheckLevelsLockedOnEnable
		// dereferences them.
		loc2Lock = GlobalHelper.FindChildGameObject(transform,"Loc2Lock", true);
		loc3Lock = GlobalHelper.FindChildGameObject(transform,"Loc3Lock", true);
		CheckLevelsLockedOnEnable();
	}

	// Use this for initialization
	void Awake ()
	{

		if(_instance == null){
			_instance = this;
		}

		scr = GetComponent<ScrollRect> ();
		panel = transform.FindChild ("Panel").GetComponent<RectTransform> ();
		fightButton = transform.parent.Find ("Fight").GetComponent<Button> ();

		Button[] buttons = GetComponentsInChildren<Button> (true);
		foreach (Button b in buttons) {

			Button btn = b;
			// Each listener passes its own button, so OnClick can dispatch on the button's name.
			b.onClick.AddListener (() => OnClick (btn));
		}
		if (!SaveManager.HasKey ("UnlockedLevels")) {
			// On first run, only the first location is owned.
			SaveManager.SetString("UnlockedLevels","1_0_0");
		}

		scenes = new List<SceneDownloader> (GetComponentsInChildren<SceneDownloader> ());
	}

	void Update(){


		// Reapplied every frame, so SceneToLoad and the fight button follow the index even when no
		// scroll event fires.
		SetScene (_currentSceneIndex);

	}

	public void OnClick(Button button) {

		switch (button.name) {

		case "Loc2Lock" :
			UnlockLocation(Enums.Scenes.Dockyard, 7500, loc2Lock, 1);
			break;

		case "Loc3Lock":
			UnlockLocation(Enums.Scenes.BoxingRing, 15000, loc3Lock, 2);
			break;
		}

	}

	public void OnValueChanged()
	{
		scrollValue = scr.horizontalScrollbar.value;
		ShowFightButtonLvlSel ();
		// Bands are below .3, .4 to .6 and above .7. A value of .45 snaps to .5 and selects slot
		// 1, while .65 leaves the index as it was. With direction 1, a value of exactly 0 also
		// changes nothing.
		if (direction == 1) {

			if (scrollValue > .7f) {
				_currentSceneIndex = 2;
			}
			else if (scrollValue > .4f && scrollValue < .6f) {
				scr.horizontalScrollbar.value = .5f;
				_currentSceneIndex = 1;
			}
			else if (scrollValue > 0 && scrollValue < .3f) {
				_currentSceneIndex = 0;
			}
		}

		else {
			if (scrollValue < .3f) {
				_currentSceneIndex = 0;
			}
			else if (scrollValue < .6f && scrollValue > .4f) {
				scr.horizontalScrollbar.value = .5f;
				_currentSceneIndex = 1;
			}
			else if (scrollValue > .7f) {
				_currentSceneIndex = 2;
			}
		}
	}

	public void OnBeginDrag(PointerEventData eventData) {

		dragStartX = Input.mousePosition.x;
		dragStartPos = Input.mousePosition;

	}

	public void OnEndDrag(PointerEventData eventData) {

		dragEndX = Input.mousePosition.x;
		dragEndPos = Input.mousePosition;

		Vector3 dragDelta = dragStartPos - dragEndPos;

		// The minimum drag is 1% of the longer screen side, so a 1920x1080 landscape screen needs
		// more than 19.2 pixels. A square screen never updates direction.
		if (Screen.width > Screen.height) {
			if (dragDelta.magnitude > Screen.width * .01f) {
				if (dragStartX > dragEndX) {
					direction = 1;
				}
				else if (dragStartX < dragEndX) {
					direction = -1;
				}
			}
		}

		else if (Screen.width < Screen.height) {
		
			if (dragDelta.magnitude > Screen.height * .01f) {
				if (dragStartX > dragEndX) {
					direction = 1;
				}
				else if (dragStartX < dragEndX) {
					direction = -1;
				}
			}
		}




	}

	public List<SceneDownloader> scenes;
	private int _currentSceneIndex;
	
	private void SetScene(int index)
	{
		
		// An index past the end of the list is ignored.
		if(scenes.Count > 0 && index <= scenes.Count - 1)
		{
			
			// If the scene is unavailable, the previous currentLocation and SceneToLoad stay in
			// place.
			if(scenes[index].IsSceneAvailable)
			{
				
				currentLocation = scenes [index].sceneID;
				SingleTon<GameManager>.Instance.SceneToLoad = currentLocation;

			}
			
			ShowFightButtonLvlSel ();
		}
		
		
	}

	public void UnlockLocation(Enums.Scenes location, int locationValue, GameObject lockButton, int levelIndex){

        
		// Coins are only checked here; they are deducted in YesEvent once the player confirms.
		if(SingleTon<GameManager>.Instance.HasEnoughCoins(locationValue)){

            UIPopUpManager.Instance.ShowPopup("You need Internet connection to download this location. Would you like to continue to purchase this location?", YesEvent, NoEvent);
            // The pending purchase is kept in these fields for YesEvent, and a second purchase
            // before the answer overwrites them.
            yesEventLocation = location;
			yesEventlocationValue = locationValue;
			yesEventlockButton = lockButton;
			yesEventLevelIndex = levelIndex;
		
			
		} else {
			
			//Show popUp stating that couldn't buy
			UIPopUpManager.Instance.ShowPopup("Insufficient coins", 1.5f);
		}
	}

	private Enums.Scenes yesEventLocation;
	private int yesEventlocationValue;
	private GameObject yesEventlockButton;
	private int yesEventLevelIndex;

	private void YesEvent(){

		LevelsUnlocked (yesEventLocation);
		yesEventlockButton.SetActive (false);
        SingleTon<GameManager>.Instance.AddCoins(-yesEventlocationValue);

        // levelIndex selects the image, the sprite and the SceneDownloader for the bought
        // location.
        locationImages[yesEventLevelIndex].GetComponent<Image> ().sprite = enabledSprites[yesEventLevelIndex];
		locationImages [yesEventLevelIndex].GetComponent<Image> ().color = Color.white;
		ShowFightButtonLvlSel ();
		scenes[yesEventLevelIndex].StartDownload();
        CheckAchievements();
	}
    private bool IsAllLocationsBaught()
    {
        // All locations count as bought when no flag is "0", as in "1_1_1".
        return !SaveManager.GetString("UnlockedLevels").Contains("0");
    }

    private void CheckAchievements()
    {
        SingleTon<AchievementTracker>.Instance.TrackAchievement("Training Grounds", false);
        
        if (IsAllLocationsBaught())
        {
            SingleTon<AchievementTracker>.Instance.TrackAchievement("World Tour", false);
        }

    }

    private void NoEvent(){


	}

	public bool IsLocationBaught(Enums.Scenes location){

		string[] levels = SaveManager.GetString ("UnlockedLevels").Split ('_');

		// Turns "0" into false and "1" into true, using the enum value as the position in the flag
		// string.
		return System.Convert.ToBoolean (int.Parse(levels [(int)location]));

	}

	public int GetTotalLocationsUnlocked(){

		int output = 0;
		string[] levels = SaveManager.GetString ("UnlockedLevels").Split ('_');

		for (int i = 0; i < levels.Length; i++) {

			if (levels [i] == "1") {
				output++;
			}
		}

		return output;
	}

	public void LevelsUnlocked(Enums.Scenes location){

		string[] levels = SaveManager.GetString ("UnlockedLevels").Split ('_');
		// For an int-based enum, GetHashCode returns the underlying value, so this is the same
		// index IsLocationBaught uses.
		levels [location.GetHashCode ()] = "1";

		// The string is rebuilt with the first flag always set to "1", so unlocking index 2 of
		// "1_0_0" saves "1_0_1".
		string unlockedLevels = "1";

		for(int i = 1; i < levels.Length; i++){

			unlockedLevels = unlockedLevels + "_" + levels [i];

		}

		SaveManager.SetString ("UnlockedLevels", unlockedLevels);
	}

	public void CheckLevelsLockedOnEnable(){

		// Only a lock that is still shown is hidden, and image slots 1 and 2 match Dockyard and
		// BoxingRing.
		if (IsLocationBaught (Enums.Scenes.Dockyard) && loc2Lock.activeSelf) {
			loc2Lock.SetActive (false);
			locationImages [1].GetComponent<Image> ().sprite = enabledSprites [1];
			locationImages [1].GetComponent<Image> ().color = Color.white;
		}

		if (IsLocationBaught (Enums.Scenes.BoxingRing) && loc3Lock.activeSelf) {
			loc3Lock.SetActive (false);
			locationImages [2].GetComponent<Image> ().sprite = enabledSprites [2];
			locationImages [2].GetComponent<Image> ().color = Color.white;
		}
	}

	public void SetFightButton(bool isEnabled) {

		if (isEnabled) {
		
			fightButton.interactable = true;

		}

		else {
		
			fightButton.interactable = false;

		}
	}

	public void ShowFightButtonLvlSel () {
	
		// Both player flags must be set and the selected scene must be available before the fight
		// button becomes usable.
		if(player1Enabled && player2Enabled && scenes[_currentSceneIndex].IsSceneAvailable){
			fightButton.interactable = true;
		}
		else {

			fightButton.interactable = false;

		}
	}

}
