/*
 * On leaving this animator state, resets the fighter's attack index to 0 through
 * PlayerAnimController.
 */
using UnityEngine;
using Privador;


public class EmptyAttackState : StateMachineBehaviour
{
	
    public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        animator.GetComponent<PlayerAnimController>().SetAttackIndex(0);
    }
	
}
