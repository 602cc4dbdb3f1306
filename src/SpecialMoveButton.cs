/*
 * Turns the damage a fighter takes into a special-move meter and, once enough damage has built up,
 * opens a timed special-move window. FillSpecialMove filters each hit and starts
 * FillSpecialMoveMeter, which adds the hit to the meter. When the total reaches the threshold from
 * SetRequiredDamage, Player1 gets an interactable button with a countdown run in Update, while
 * Player2's AIController is handed the move. Reset closes the window, empties the meter and
 * recomputes the threshold. ShowInfo pauses the game for one-time hints, and Update does nothing
 * while paused, so the countdown stops too.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using static Privador.GameConsts;
using Privador;

public class SpecialMoveButton : MonoBehaviour {

	public Enums.PlayerType playerType;
	public GameObject buttonSetup;
	public Image progressFiller;
	public Button spMoveButton;
	public Text spMoveDisableTimer;
	public float percentageOfHPrequired = 0.5f;
	public float buttonDisableTime = 5.0f;

	private float _damageAquired;
	private float _requiredDamage;
	private float _timer;
	private bool _displayedSpecialbarInfo = false;
	private GameObject _highLight;

	/// <summary>
	/// Start this instance.
	/// </summary>
	private void Start() {
		SetRequiredDamage ();
		if(playerType == Enums.PlayerType.Player1 && SingleTon<GameManager>.Instance.IsPowerUpEnabled(Enums.PowerupFlags.SpecialAttack)) {
			if(!buttonSetup.activeSelf) {
				buttonSetup.SetActive (true);
			}
			// With the power-up enabled, Player1 starts with the button already open for 90
			// seconds.
			ActivateButton (90.0f);
		}
		if(progressFiller) {
			_highLight = GlobalHelper.FindChildGameObject(progressFiller.transform.parent.gameObject.transform, "S_HG", true);
		}
	}

	/// <summary>
	/// Sets the required damage.
	/// </summary>
	private void SetRequiredDamage() {
		float maxHealth = 0;
		if (playerType == Enums.PlayerType.Player1) {
			maxHealth = SingleTon<GameManager>.Instance.GetPlayer(Enums.PlayerType.Player1).Health.maxHealth;
		} else if (playerType == Enums.PlayerType.Player2) {
			maxHealth = SingleTon<GameManager>.Instance.GetPlayer(Enums.PlayerType.Player2).Health.maxHealth;
		} else {
			// Any type other than the two players uses a maximum health of 1000.
			maxHealth = 1000;
		}
		// The first fight always needs half of max health, ignoring percentageOfHPrequired; for
		// example, 1000 health with 0.5 needs 500 damage.
		_requiredDamage = maxHealth * (SingleTon<GameManager>.Instance.IsFirstFight ? 0.5f : percentageOfHPrequired);
	}

	/// <summary>
	/// Update this instance.
	/// </summary>
	private void Update() {
		if(SingleTon<GameManager>.Instance.gameState == GameManager.GameState.Paused) {
			return;
		}
		// This only runs when the button is off, so whenever the HUD allows it Player1's button is
		// reopened with a full round's time.
		if(playerType == Enums.PlayerType.Player1 && SingleTon<GameManager>.Instance.IsPowerUpEnabled(Enums.PowerupFlags.SpecialAttack) && HUD.Instance.CanShowSpecialMoveButton && !spMoveButton.interactable) {
			ActivateButton (SingleTon<FightManager>.Instance.timeOfEachRound);
		}

		// The countdown runs only while play can continue; "00" formatting rounds, so 4.6 seconds
		// shows as "05".
		if(spMoveButton.interactable && SingleTon<LevelManager>.Instance.CanContinuePlay) {
			_timer -= Time.deltaTime;
			spMoveDisableTimer.text = _timer.ToString("00");
			if(_timer <= 0) {
				Reset();
			}
		}
	}

	/// <summary>
	/// Fills the special move.
	/// </summary>
	/// <param name="damage">Damage.</param>
	public void FillSpecialMove(int damage) {
		// Damage taken while the window is open is dropped and does not count toward the next
		// fill.
		if(spMoveButton.interactable) {
			return;
		}
		if(playerType == Enums.PlayerType.Player2) {
			AIController aiController = SingleTon<GameManager>.Instance.GetPlayer(Enums.PlayerType.Player2).GetComponent<AIController>();
			if(aiController && aiController.IsSpecialMoveReady) {
				return;
			}
		}
		// Unity will not start a coroutine on an inactive object, so hits arriving then are not
		// counted.
		if(gameObject.activeSelf) {
			StartCoroutine ("FillSpecialMoveMeter", damage);
		}
	}

	/// <summary>
	/// Fills the special move meter.
	/// </summary>
	/// <returns>The special move meter.</returns>
	/// <param name="damage">Damage.</param>
	private IEnumerator FillSpecialMoveMeter(int damage) {
		if(spMoveButton.interactable && playerType != Enums.PlayerType.Player2) {
			yield return null;
		}
		//Show info regarding meter
		if(!SingleTon<GameManager>.Instance.IsSpecialMoveInfoDisplayed("Meter") && playerType == Enums.PlayerType.Player1) {
			ShowInfo(progressFiller.transform.parent.gameObject, "Special move meter which is under health bar fills whenever you get hit.", false);
			SingleTon<GameManager>.Instance.SetSpecialMoveInfo ("Meter", true);
		}
		_damageAquired += damage;
		// Each hit adds its share of the threshold; with 500 required, a 50-damage hit adds 0.1 to
		// the fill.
		float fillVal = (damage * 1.0f) / _requiredDamage;
		progressFiller.fillAmount += fillVal;
		StartCoroutine ("Blink", 0.2f);
		if(_damageAquired >= _requiredDamage && !spMoveButton.interactable) {
			// The window opens once when the total reaches the threshold. Player2's meter is Reset
			// at once, so it starts refilling while the AI holds the move.
			progressFiller.fillAmount = 0.0f;
			if(playerType == Enums.PlayerType.Player1) {
				ActivateButton(buttonDisableTime);
			} else {
				AIController aiController = SingleTon<GameManager>.Instance.GetPlayer(Enums.PlayerType.Player2).GetComponent<AIController>();
				if(aiController && !aiController.IsSpecialMoveReady) {
					aiController.SetSpecialMove (buttonDisableTime);
					Reset ();
				}
			}
		}
		yield return null;
	}

	/// <summary>
	/// Shows the info.
	/// </summary>
	/// <param name="go">Go.</param>
	/// <param name="msg">Message.</param>
	private void ShowInfo(GameObject go, string msg, bool endTutorial) {
		// The dismiss callback unpauses only if the game is still paused, so it leaves other state
		// changes alone.
		SingleTon<GameManager>.Instance.Pause (true);
		GameObject arrow = GlobalHelper.FindChildGameObject(go.transform, "Arrow", true);
		if(arrow) {
			arrow.SetActive (true);
		}
		SingleTon<HudUIDescription>.Instance.HighLightElement (go, msg ,delegate() {
			if(arrow) {
				arrow.SetActive (false);
			}
			if(SingleTon<GameManager>.Instance.gameState == GameManager.GameState.Paused) {
				SingleTon<GameManager>.Instance.Pause (false);
			}
		});
	}

	/// <summary>
	/// Activates the button.
	/// </summary>
	private void ActivateButton(float activateTime) {
		// The button tutorial appears on the first activation that has to reveal the button setup.
		if(!buttonSetup.activeSelf) {
			buttonSetup.SetActive (true);
			if(!SingleTon<GameManager>.Instance.IsSpecialMoveInfoDisplayed("Button")) {
				ShowInfo (this.gameObject, "Whenever the special meter fills completely you will have an option to use Special Move, pressing this button will unleash Special move. Try now!", true);
				SingleTon<GameManager>.Instance.SetSpecialMoveInfo ("Button", true);
			}
		}
		spMoveButton.interactable = true;
		spMoveDisableTimer.transform.parent.gameObject.SetActive (true);
		_timer = activateTime;
	}

	/// <summary>
	/// Blink the specified duration.
	/// </summary>
	/// <param name="duration">Duration.</param>
	private IEnumerator Blink(float duration) {
		if(_highLight) {
			_highLight.SetActive (true);
			yield return new WaitForSeconds(duration);
			_highLight.SetActive (false);
		}
	}

	/// <summary>
	/// Reset this instance.
	/// </summary>
	public void Reset () {
		spMoveButton.interactable = false;
		progressFiller.fillAmount = 0.0f;
		spMoveDisableTimer.text = "00";
		// The threshold is recomputed because the first-fight flag it depends on may have changed.
		_timer = buttonDisableTime;
		_damageAquired = 0;
		SetRequiredDamage ();
		spMoveDisableTimer.transform.parent.gameObject.SetActive (false);
		buttonSetup.SetActive (false);
		if(_highLight) {
			_highLight.SetActive (false);
		}
	}
}
