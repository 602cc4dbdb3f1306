using UnityEngine;
using System.Collections.Generic;

namespace Privador
{
	/// <summary>
	/// Player animation events. Gameobject must have veriable 'Player' and PlayerAnimController attached!
	/// </summary>

	public class PlayerAnimationEvents : MonoBehaviour 
	{
		PlayerAnimController _playerAnimController;

		/// <summary>
		/// List of all animation events.
		/// </summary>
		public List<AnimationEvent> events = new List<AnimationEvent>();

		void Awake()
		{
			_playerAnimController = GetComponent<PlayerAnimController> ();

	        //Sent ref to all events.
	        foreach(AnimationEvent ae in events)
	        {
	            // Each event must have its animController set before Update calls ExecuteEvent,
	            // which is why this runs in Awake.
	            ae.animController = _playerAnimController;
	        }
		}

		void Update()
	    {
	        //execute non-callable events
	        foreach (AnimationEvent ae in events)
	        {
	            // Runs every event every frame, so each event has to check its own trigger
	            // condition.
	            ae.ExecuteEvent();
	        }
		}


		//Anim. event's trigger function
		public void IdleEvent()
		{
	        Debug.Log("Idle AnimationEvent");
		}

	    public void SetIntroAnimDone()
	    {
	        // Called by an animation event at the end of the intro clip to leave the Intro state.
	        this.GetComponent<Player>().ChangeState(Privador.GameConsts.Enums.PlayerStates.Idle);
	    }
	}
}
