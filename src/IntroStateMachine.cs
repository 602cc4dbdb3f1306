/*
 * On entering the intro state machine, clears FinisherMove and picks a random IntroIndex from 0 to
 * 4. The current scene is logged when a Player sits on the animator's object.
 */
using UnityEngine;
using Privador;

public class IntroStateMachine : StateMachineBehaviour {

	public override void OnStateMachineEnter(Animator animator, int stateMachinePathHash)
    {

        Player p = animator.GetComponent<Player>();

        animator.SetBool("FinisherMove", false);
        if (p)
            Debug.Log(SingleTon<GameManager>.Instance.GetCurrentScene());
        

        animator.SetInteger("IntroIndex", UnityEngine.Random.Range(0, 5));
    }
	
}
