/*
 * On entering this animator state, the Player on the same object is set to Idle unless it is
 * waiting on a special move.
 */
using UnityEngine;
using static Privador.GameConsts.Enums;

public class IdleBehaviour : StateMachineBehaviour {
	
	public override void OnStateEnter (Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		if (!(animator.GetComponent<Privador.Player> ().CurrentPlayerState == PlayerStates.SpecialMoveWait)) {
			animator.GetComponent<Privador.Player> ().ChangeState (PlayerStates.Idle);
		}
	}
}
