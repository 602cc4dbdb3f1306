using UnityEngine;

/// <summary>
/// Animator state hook for hit reactions. Both callbacks leave the animator and player unchanged.
/// </summary>
public class GetHitState : StateMachineBehaviour {

	// OnStateEnter is called before OnStateEnter is called on any state inside this state machine
	override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex){
	
	}
	
	// OnStateExit is called before OnStateExit is called on any state inside this state machine
	override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex){
	
	}

}
