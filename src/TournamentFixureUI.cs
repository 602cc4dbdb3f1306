/*
 * Shows the death-match fixture and moves the tournament on from it. Awake gathers the player slot
 * widgets in hierarchy order and the two match arrows. On each enable the screen asks
 * TournamentManager to fill the fixture. UpdateDeathMatchFixure copies names, icons and states
 * from GameManager's deathMatchFixture into the slots, turns the arrows of played matches red and
 * sets the finished flag. That flag decides whether Continue returns to the main menu or starts
 * the next tournament match, and it also controls the "you won" text on the next enable.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Privador.UI;
using static Privador.GameConsts;
using System;
using Privador;

public class TournamentFixureUI : UIScreen {

	private static TournamentFixureUI _instance;
	private bool _continueButtonClicked;
	private GameObject _youWonTxt;
	private List<DMPlayerUI> _playerUI = new List<DMPlayerUI>();
	private Dictionary<DMPlayerUI, DMPlayerUI.PlayerState> _opponentStatus = new Dictionary<DMPlayerUI,  DMPlayerUI.PlayerState>();
	private List<Image> _arrows = new List<Image>();
	private bool _isTournamentFinished;

	/// <summary>
	/// Gets the instance.
	/// </summary>
	/// <value>The instance.</value>
	public static TournamentFixureUI Instance{ get {return _instance;} }

	/// <summary>
	/// Awake this instance.
	/// </summary>
	public override void Awake () {
		base.Awake ();
		_instance = this;
		// Inactive children are included, so the slot order follows the hierarchy whether or not
		// the slots are shown.
		_playerUI = new List<DMPlayerUI>(GetComponentsInChildren<DMPlayerUI>(true));
		_youWonTxt = GlobalHelper.FindChildGameObject (transform, "YouWonTxt");
		// Arrow1 and Arrow2 are expected as children; GetComponent is called on the lookup result
		// directly.
		_arrows = new List<Image>(){GlobalHelper.FindChildGameObject (transform, "Arrow1").GetComponent<Image>(), GlobalHelper.FindChildGameObject (transform, "Arrow2").GetComponent<Image>() };
	}

	/// <summary>
	/// Raises the enable event.
	/// </summary>
	private void OnEnable () {
		TournamentManager.FillTournamentFixure ();
		// Cleared on every enable so that Continue acts once each time the screen is shown.
		_continueButtonClicked = false;
		if (_youWonTxt) {
			_youWonTxt.SetActive (_isTournamentFinished);
		}
	}

	/// <summary>
	/// Fills the image lists.
	/// </summary>
	/// <param name="masks">Masks.</param>
	/// <param name="imageList">Image list.</param>
	private void FillImageLists(List<Mask> masks, List<Image> imageList) {
		foreach(Mask mask in masks) {
			imageList.Add (mask.gameObject.GetComponent<Image> ());
		}
	}

	/// <summary>
	/// Raises the click event.
	/// </summary>
	/// <param name="button">Button.</param>
	public override void OnClick(Button button) {
		base.OnClick (button);
		switch(button.name) {

		case "Continue":
			// Later clicks are ignored until the screen is enabled again, which stops one tap from
			// starting two matches.
			if(!_continueButtonClicked) {
				if(_isTournamentFinished) {
					SingleTon<GameManager>.Instance.LoadLevel(Enums.Scenes.MainMenu);
					SingleTon<GameManager>.Instance.FinishedTournament();
				}else{
					SingleTon<TournamentManager>.Instance.StartTournament();
				}
				_continueButtonClicked = true;
			}
			break;
		}
		
	}
	/// <summary>
	/// Fills the tournament fixture list.
	/// </summary>
	/// <param name="roundID">Round I.</param>
	/// <param name="playersList">Players list.</param>
	public void FillTournamentFixureList(int roundID, List<Enums.Players> players) {
	}
	/// <summary>
	/// Updates the death match fixure.
	/// </summary>
	public void UpdateDeathMatchFixure () {
		// A count mismatch is only logged; the loop still fills slots by position.
		if(SingleTon<GameManager>.Instance.deathMatchFixture.Count != _playerUI.Count) {
			Debug.Log ("Count is not same may cause some problems...");
		}
		int i = 0;
		foreach (var item in SingleTon<GameManager>.Instance.deathMatchFixture)
		{
			string playerName = GetPlayerName(item.Key);
			// The icon path comes from the enum name, for example "TournamentIcons/Akira".
			Sprite icon = Resources.Load<Sprite>("TournamentIcons/" + item.Key);
			_playerUI [i].SetName (playerName);
			_playerUI [i].SetPlayerIcon (icon);
			_playerUI [i].SetState (item.Value);
			i++;
		}
		// With deathMatchCurrentIndex 2, arrows 0 and 1 turn red; an index above the arrow count
		// skips colouring entirely.
		if(SingleTon<GameManager>.Instance.deathMatchCurrentIndex <= _arrows.Count) {
			for(int matchNumber = 1; matchNumber <= SingleTon<GameManager>.Instance.deathMatchCurrentIndex; matchNumber++) {
				if(matchNumber-1 != 0 || matchNumber-1 != _arrows.Count) {
					_arrows[matchNumber-1].color = Color.red;
				}
			}
		}
		// The tournament counts as finished when the third match index is reached.
		_isTournamentFinished = SingleTon<GameManager>.Instance.deathMatchCurrentIndex == 3;
	}

	/// <summary>
	/// Fills the texts.
	/// </summary>
	/// <param name="texts">Texts.</param>
	/// <param name="playersList">Players list.</param>
	private void FillTexts(List<Text> texts, List<Enums.Players> playersList) {
		// texts needs at least as many entries as playersList.
		for (int index = 0; index < playersList.Count; index++) {
			texts[index].text = GetPlayerName(playersList[index]);
		}
	}

	private void FillText(Text text, List<Enums.Players> playersList) {
		// Only the first player in the list is shown.
		text.text = GetPlayerName (playersList [0]);
	}

	/// <summary>
	/// Gets the name of the player.
	/// </summary>
	/// <returns>The player name.</returns>
	/// <param name="playerID">Player I.</param>
	private string GetPlayerName(Enums.Players playerID) {
		switch(playerID) {
		case Enums.Players.Akira:
			return "Akira";
			
		case Enums.Players.Ismail:
			return "Ismail";
			
		case Enums.Players.Johny:
			return "Johny";
			
		case Enums.Players.Ganpat:
			return "Ganpat";

		case Enums.Players.Ghodpade:
			return "Ghodpade";
		}
		// Players without a case here fall back to the generic label "Player".
		return "Player";
	}

	/// <summary>
	/// Fills the images.
	/// </summary>
	/// <param name="Images">Images.</param>
	/// <param name="playersList">Players list.</param>
	private void FillImages(List<Image> Images, List<Enums.Players> playersList) {
		for (int index = 0; index < playersList.Count; index++) {
			Debug.Log ("list of players " +playersList[index] );
			Images[index].sprite = Resources.Load<Sprite>("TournamentIcons/" + playersList[index]);
		}
	}

	private void SetUpIconFor(Enums.Players player) {

	}
}
