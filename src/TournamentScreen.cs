using System.Collections;
using System.Collections.Generic;
using Privador.UI;
using UnityEngine;
using UnityEngine.UI;
using static Privador.GameConsts;
using Privador;

/// <summary>
/// Death-match selection screen. Player1 picks one of two models, sees that player's stats, and
/// pays 500 coins to enter.
/// </summary>
public class TournamentScreen : UIScreen {

	private GameObject _player1Models;
	private GameObject _deathMatchAIGroup;
	private bool isDavidSelected;
	private bool isMontySelected;
	public Button fightButton;
	private GameObject _player1Stats;
	private GameObject _player2Stats;
	private Shader _playerShader;
	private Shader _sideShader;
	private Shader _lockShader;
	private bool isDisableSet = false;
	public List<UICharacter> playerChars = new List<UICharacter> ();

	private static string _TwitterURL = "http://games.example/Akira/rdr.php?s=twitter";

	/// <summary>
	/// Awake this instance.
	/// </summary>
	public override void Awake () {
		base.Awake ();
		_player1Models = CommonElements.Instance.player1ModelGroup;
		_deathMatchAIGroup = CommonElements.Instance.deathMatchAIGroup;
		_player1Stats = GlobalHelper.FindChildGameObject(transform, "Player1Stats");
		_player2Stats = GlobalHelper.FindChildGameObject(transform, "Player2Stats");
		_playerShader = CommonElements.Instance.playerShader;
		_lockShader = CommonElements.Instance.lockShader;
	}

	/// <summary>
	/// Raises the enable event.
	/// </summary>
	private void OnEnable () {

		_player1Models.SetActive (true);

		if (_deathMatchAIGroup) {
			_deathMatchAIGroup.SetActive (true);
		}

		//Default player assigning
		SingleTon<GameManager>.Instance.player1 = Enums.Players.Akira;
		// Each time the screen is shown, the selection resets to the default player.
		fightButton.GetComponent<Button>().interactable = true;

		DisplayStats (_player1Stats, Enums.Players.Akira);

		// Rebuilt on every enable, inactive children included.
		playerChars = new List<UICharacter> (_player1Models.GetComponentsInChildren<UICharacter>(true));
		foreach (UICharacter character in playerChars) {
			character.gameObject.SetActive (true);
			character.SetToIdle (true);
	
		}
		//If disable says anything then set materials accordingly
		if(isDisableSet) {
			SetShader(0, _playerShader, _player1Models);
			isDisableSet = false;
		}
		
		foreach(SkinnedMeshRenderer renderer in _deathMatchAIGroup.GetComponentsInChildren<SkinnedMeshRenderer>()) {
			// sharedMaterial is the shared asset, so every renderer using that material changes
			// too.
			renderer.sharedMaterial.shader = _playerShader;
		}
		SetShader(0, _playerShader, _player1Models);
		// The coins decide first, so before the tutorial is done the button stays off whatever
		// the coins.
		fightButton.GetComponent<Button>().interactable = SingleTon<GameManager>.Instance.HasEnoughCoins(500);
		if(!SaveManager.GetBool("TutorialDone")) {
			fightButton.GetComponent<Button>().interactable = false;
			UIPopUpManager.Instance.ShowPopup("Finish one Arcade fight to enter Death Match.",delegate() {
				MainMenu.Instance.HighlightArcadebutton();
			});
		}
	}

	private void EnableFightButton () {
		fightButton.GetComponent<Button>().interactable = SingleTon<GameManager>.Instance.HasEnoughCoins(500);
	}

	/// <summary>
	/// Start this instance.
	/// </summary>
	void Start () {
		// Start runs once, after the first OnEnable. Later showings of the screen do not repeat
		// this.
		SingleTon<GameManager>.Instance.FinishedTournament ();
		foreach (UICharacter character in playerChars) {
			character.gameObject.SetActive (true);
			character.SetToIdle (true);
		}
	}

	/// <summary>
	/// Update this instance.
	/// </summary>
	public override void Update () {
		base.Update ();
		// No model picking until the tutorial is done.
		if(!SaveManager.GetBool("TutorialDone")) {
			return;
		}
		if(Input.GetMouseButtonDown(0)) {
			Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
			Debug.Log("Mouse button: " + ray.origin + "  " + ray.direction);
			RaycastHit hit;
			if(Physics.Raycast (ray.origin, ray.direction, out hit)) {
				string obName = hit.collider.name;
				Debug.Log("Ray hit something " + obName);
				switch (obName)
				{
				// The collider named "David" selects Akira and "Monty" selects Johny. Each
				// switches only away from the other.
				case	"David":
					if (SingleTon<GameManager>.Instance.player1 == Enums.Players.Johny) 
					{
						SingleTon<GameManager>.Instance.player1 = Enums.Players.Akira;
						fightButton.GetComponent<Button>().interactable = true;
						SetShader(0, _playerShader, _player1Models);
					}
					break;
					
				case "Monty":
					if (SingleTon<GameManager>.Instance.player1 == Enums.Players.Akira) {
						SingleTon<GameManager>.Instance.player1 = Enums.Players.Johny;
						fightButton.GetComponent<Button>().interactable = true;
						SetShader(0, _playerShader, _player1Models);
					}
					Debug.Log("tournament monty");
					break;
				}
			}
			// Runs after every click and overrides the values set above, so coins always have the
			// final say.
			fightButton.GetComponent<Button>().interactable = SingleTon<GameManager>.Instance.HasEnoughCoins(500);
		}
	}

	/// <summary>
	/// Raises the click event.
	/// </summary>
	/// <param name="button">Button.</param>
	public override void OnClick(Button button) {
		base.OnClick (button);

		switch (button.name) {
		case "Fight":
			if (SingleTon<GameManager>.Instance.player1 != Enums.Players.None) {
				SingleTon<GameManager>.Instance.gameType = Enums.GameType.Tournament;
				SingleTon<GameManager>.Instance.InitializeTournamentLocations ();
				SingleTon<GameManager>.Instance.StartTournamentMatch ();
				// Coins are taken only here. The 500-coin check lives in the button's interactable
				// state.
				SingleTon<GameManager>.Instance.AddCoins (-500);
				MeldeLia.PrivadorAnalytics.GetInstance().LogEvent("Tournament player 1 selected = " + SingleTon<GameManager>.Instance.player1);
				MeldeLia.PrivadorAnalytics.GetInstance().LogEvent("Tournamnet fight button pressed");
			}
			break;
		}
	}

	/// <summary>
	/// Sets the shader.
	/// </summary>
	/// <param name="playerNum">Player number.</param>
	/// <param name="shaderApplied">Shader applied.</param>
	/// <param name="player">Player.</param>
	private void SetShader(int playerNum, Shader shaderApplied, GameObject player) {
		// Child playerNum must contain a "Body_geo" object with a Renderer.
		Renderer charRender = GlobalHelper.FindChildGameObject (player.transform.GetChild (playerNum).gameObject.transform, "Body_geo", true).GetComponent<Renderer>();
	
		charRender.sharedMaterial.shader = shaderApplied;
	}

	/// <summary>
	/// Displays the stats of players
	/// </summary>
	/// <param name="playerStats">Player stats.</param> Gameobject which hold all the stat variables
	/// <param name="playerType">Player type.</param> TO get a values from PlayerXpSaveSystem
	private void DisplayStats(GameObject playerStats, Enums.Players playerType) {
		//Now we have a gameobject with all the stat keys. we have to set there vals accordingly
		for(int i= 0; i < playerStats.transform.childCount; i++) {
			GameObject stats = playerStats.transform.GetChild(i).gameObject;
			// Abilities are numbered from 1, so child i shows ability i+1. Only the first returned
			// value is used.
			string[] vals = SingleTon<PlayerXPSaveSystem>.Instance.GetAbilityVals(playerType, (Enums.PlayerAbilities)(i+1));
			StartCoroutine(LerpStatsBar(stats, vals[0]));
			stats.transform.FindChild("Text").GetComponent<Text>().text = vals[0].ToString();
		}

	}

	/// <summary>
	/// Lerps the stats bar.
	/// </summary>
	/// <returns>The stats bar.</returns>
	/// <param name="stats">The stats game object which also contain the stat text</param>
	/// <param name="val">Value.</param> The sting containing the val only[we need not text value], We need to convert it to float
	private IEnumerator LerpStatsBar(GameObject stats, string val) {
		float rate = 2.0f;
		float t = 0.0f;
		float currentAmt = stats.transform.FindChild("Image").GetComponent<Image>().fillAmount;
		// Stats are on a 0–10 scale, e.g. "7" fills 0.7. Convert.ToSingle parses with the current
		// culture.
		float targetAmt = System.Convert.ToSingle(val) / 10;
		while (t < 1.0f) {
			// With rate 2 the bar reaches its target in about half a second.
			t += Time.deltaTime * rate;
			stats.transform.FindChild("Image").GetComponent<Image>().fillAmount = Mathf.Lerp (currentAmt, targetAmt, t);
			yield return null;
		}
		// Snaps to the exact target because the last step can overshoot t = 1.
		stats.transform.FindChild("Image").GetComponent<Image>().fillAmount = targetAmt;
	}

	/// <summary>
	/// Raises the disable event.
	/// </summary>
	private void OnDisable () {
		if(_deathMatchAIGroup) {
			_deathMatchAIGroup.SetActive (false);
		}
		Debug.Log ("Player set" + SingleTon<GameManager>.Instance.player1);
		// Read and cleared by the next OnEnable.
		isDisableSet = true;
	}
}
