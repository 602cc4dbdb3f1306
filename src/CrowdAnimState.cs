/*
 * A crowd sub-state machine that, on entry, picks a random Action from 0 to 2 and a duration of 2,
 * 3 or 4 whole seconds, because Random.Range gets int bounds here. Once that time passes it clears
 * DoAction, and it holds playback at half speed on every update.
 */
using UnityEngine;

public class CrowdAnimState : StateMachineBehaviour {

    private float _stateTimer;
    private float _timer;
	
    public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        _timer += Time.deltaTime;
        if(_timer > _stateTimer)
        {
            animator.SetBool("DoAction", false);
        }
        animator.speed = 0.5f;
    }

    public override void OnStateMachineEnter(Animator animator, int stateMachinePathHash)
    {
        animator.SetInteger("Action", Random.Range(0, 3));

        _stateTimer = Random.Range(2, 5);
        _timer = 0;
    }
}
