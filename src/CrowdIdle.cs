/*
 * Keeps a crowd member idle for a random 1 to 3 whole seconds, then sets DoAction and restarts the
 * wait. Playback is held at half speed.
 */
using UnityEngine;

public class CrowdIdle : StateMachineBehaviour {

    private float _idleWaitTime;
    private float _timer;
	
    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        _idleWaitTime = Random.Range(1, 4);
        _timer = 0;
    }

    public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        _timer += Time.deltaTime;
        if(_timer > _idleWaitTime)
        {
            animator.SetBool("DoAction", true);
            _timer = 0;
        }
        animator.speed = 0.5f;
    }
}
