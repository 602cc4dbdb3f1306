/*
 * Drives an animator's AttackIndex integer from keys for combat testing and exposes the last
 * instance created. Update starts a light attack at index 1 or a heavy attack at index 4 only when
 * the index is 0 and no Attack-tagged state is playing. S toggles time scale between 0.2 and 1.
 * HandleInput chains combos and writes the index to the animator only when it changes.
 */
using UnityEngine;

public class DummyCombatTester : MonoBehaviour {

	private static DummyCombatTester combatTester = null;
	public static DummyCombatTester Instance{
		get{
			return combatTester;
		}
	}

	private Animator _animator;
	public int attackIndex;
	public int prevAttackIndex;

	void Awake(){
		_animator = GetComponent<Animator> ();
		combatTester = this;
	}


	// Update is called once per frame
	void Update () {

		// Light Attack
		if (Input.GetKeyDown (KeyCode.Z)) {
			if (attackIndex == 0) {

				if (! _animator.GetCurrentAnimatorStateInfo (0).IsTag ("Attack")) {
					attackIndex = 1;
					_animator.SetInteger("AttackIndex", attackIndex);
					Debug.Log ("Attack Index Set " + attackIndex);
				}
			}
		} 
		// Heavy Attack
		else if (Input.GetKeyDown (KeyCode.X) && ! _animator.GetCurrentAnimatorStateInfo (0).IsTag ("Attack")) {
			if (attackIndex == 0) {
				attackIndex = 4;
				_animator.SetInteger ("AttackIndex", attackIndex);
				Debug.Log ("Attack Index Set " + attackIndex);
			}
		}  else if (Input.GetKeyDown (KeyCode.S)) {
			Time.timeScale = (Time.timeScale > 0.5f) ? 0.2f : 1.0f;
		}
	
	}

	void HandleInput(){
		
		if (Input.GetKeyDown (KeyCode.Z)) {
			// Because && binds tighter than ||, this reads as (attack playing and past half) or
			// index is 0.
			if (IsPlayingAttackAnimation () && GetAnimatorNormalizedTime () > 0.5f || attackIndex == 0) {
				attackIndex += 1;
				attackIndex = (attackIndex > 3) ? 1 : attackIndex;
				Debug.Log ("Attack Index on pressing Z : " + attackIndex);
			}
		} else if (Input.GetKeyDown (KeyCode.X)) {
			if (IsPlayingAttackAnimation () && GetAnimatorNormalizedTime () > 0.5f || attackIndex == 0) {
				// Heavy attacks cycle through 4 to 6. For example, 1 or 3 gives 4, 4 gives 5, and
				// 6 gives 4.
				attackIndex = (attackIndex < 3 || attackIndex + 1 > 6) ? 4 : attackIndex + 1;
				Debug.Log ("Attack Index on pressing X : " + attackIndex);
			}
		} else {
			// The index resets only near the clip's end (over 0.9), when no new press has changed
			// it since the last sync, and outside a transition.
			if (IsPlayingAttackAnimation () && GetAnimatorNormalizedTime () > 0.9f && 
		    	prevAttackIndex == attackIndex && !_animator.IsInTransition(0)) {
				Debug.Log ("Attack is Zero");
				attackIndex = 0;
			}
		}
		if (prevAttackIndex != attackIndex) {
			_animator.SetInteger ("AttackIndex", attackIndex);
			prevAttackIndex = attackIndex;
		}

	}
	
	bool IsPlayingAttackAnimation(){
		return _animator.GetCurrentAnimatorStateInfo(0).IsTag("Attack");
	}

	float GetAnimatorNormalizedTime(){
		return _animator.GetCurrentAnimatorStateInfo (0).normalizedTime;
	}
}
