using UnityEngine;

public class VignetEff : StateMachineBehaviour {

    // OnStateUpdate is called on each Update frame between OnStateEnter and OnStateExit callbacks
	override public void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
        // Above 0.95 means the last 5% of the clip; the flag is then set every frame.
        if (stateInfo.normalizedTime > 0.95f) { animator.gameObject.GetComponent<VignetEffect>().FadeOutOver = true; }
    } 
}
