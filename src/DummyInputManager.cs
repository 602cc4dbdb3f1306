using UnityEngine;
using UnityEngine.UI;
using static Privador.GameConsts.Enums;
using Privador;
using PlayerStates = Privador.GameConsts.Enums.PlayerStates;

/// <summary>
/// Sends touch gestures and test keys to Player1 as combat input, but only during live, uncovered
/// play.
/// </summary>
public class DummyInputManager : MonoBehaviour {


	// Update is called once per frame
	void Update () {
	
		// Return if game is paused
		if (SingleTon<GameManager>.Instance.gameState == GameManager.GameState.Paused) {
			return;
		}
		
		// Input is dropped outside a running round or once the level cannot continue.
		if (!SingleTon<FightManager>.Instance.IsCurrentRoundIsInProgress || !SingleTon<LevelManager>.Instance.CanContinuePlay) {
			return;
		}

		// Handle the tutorial instructions
		if (SingleTon<GameManager>.Instance.IsTutorialMessageBeingDisplayed) {
			return;
		}

		// To Return if any other Game Object UI item is clicked or touched
		if (HUD.Instance.IsPointerOverHUDElements()) {
			return;
		}

		// While either player is in a special or finisher state, input is ignored, because those
		// clips must play out.
		bool isCinematicPlaying = false;
		Player player2 = SingleTon<GameManager>.Instance.GetPlayer (PlayerType.Player2);
		Player player1 = SingleTon<GameManager>.Instance.GetPlayer (PlayerType.Player1);

		if (player2.CurrentPlayerState == PlayerStates.SpecialMoveWait ||
		   player2.CurrentPlayerState == PlayerStates.FinisherMove ||
		   player2.CurrentPlayerState == PlayerStates.FinisherMoveReceive) {
			isCinematicPlaying = true;
		}

		if (player1.CurrentPlayerState == PlayerStates.SpecialMoveWait ||
		   player1.CurrentPlayerState == PlayerStates.FinisherMove ||
		   player1.CurrentPlayerState == PlayerStates.FinisherMoveReceive) {
			isCinematicPlaying = true;
		}

		if (player2.CurrentPlayerState == PlayerStates.SpecialMove ||
			player2.CurrentPlayerState == PlayerStates.SpecialMoveReceive) {
			isCinematicPlaying = true;
		}
		
		if (player1.CurrentPlayerState == PlayerStates.SpecialMove ||
		    player1.CurrentPlayerState == PlayerStates.SpecialMoveReceive) {
			isCinematicPlaying = true;
		}
		
		// Returns if any Cinematic Clip is Playing
		if (isCinematicPlaying) {
			return;
		}
		
		// If tapped, we set it to light attack.
		if(InputManager.Instance.tapped)
		{
			SingleTon<GameManager>.Instance.GetPlayer(PlayerType.Player1).HandleInput(PlayerInputData.LightAttack);
		} 
		// If slided, we set it to heavy attack.
		else if(InputManager.Instance.slided)
		{
			SingleTon<GameManager>.Instance.GetPlayer(PlayerType.Player1).HandleInput(PlayerInputData.HeavyAttack);
		} 
		// If blocked, we set it to block
		else if(InputManager.Instance.blocked)
		{
			SingleTon<GameManager>.Instance.GetPlayer(PlayerType.Player1).HandleInput(PlayerInputData.Block);
		} else if ( ! InputManager.Instance.blocked){
			SingleTon<GameManager>.Instance.GetPlayer(PlayerType.Player1).HandleInput(PlayerInputData.BlockCancelled);
		}
		
		// For testing : Keyboard based input
		if (Input.GetKeyDown (KeyCode.L)) {
			SingleTon<GameManager>.Instance.GetPlayer(PlayerType.Player1).HandleInput(PlayerInputData.LightAttack);
		} 
		else if (Input.GetKeyDown (KeyCode.H)) {
			SingleTon<GameManager>.Instance.GetPlayer(PlayerType.Player1).HandleInput(PlayerInputData.HeavyAttack);
		} 
		else if (Input.GetKey (KeyCode.B)) {
			SingleTon<GameManager>.Instance.GetPlayer(PlayerType.Player1).HandleInput(PlayerInputData.Block);
		} else if (Input.GetKeyUp (KeyCode.B)) {
			SingleTon<GameManager>.Instance.GetPlayer(PlayerType.Player1).HandleInput(PlayerInputData.BlockCancelled);
		}
	}

}
