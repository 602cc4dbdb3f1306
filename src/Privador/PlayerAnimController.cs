using UnityEngine;
using System.Collections;
using static Privador.GameConsts.Enums;

namespace Privador
{
	public class PlayerAnimController : MonoBehaviour 
	{
		[HideInInspector]
		/// <summary>
		/// Ref to all animation states
		/// </summary>
		public PlayerAnimatorHashIDs.States animStates;
		[HideInInspector]
		/// <summary>
		/// Ref to all animator parameters.
		/// </summary>
		public PlayerAnimatorHashIDs.Parameters animParameters;

		Animator _animator;

		public string attackAnimsTag = "Attack";

		public int GetHitCounter { get; set; }

		public float animatorSpeed = 0.2f;

		public float TS_GetHitCountStarted { get; set; }

		public int GetAttackIndex
		{
			get
			{
				return _animator.GetInteger("AttackIndex");
			}
		}
		public int GetHitIndex
		{
			get
			{
				return _animator.GetInteger("GethitIndex");
			}
		}

		void Awake ()
		{
			//Get animation data from global scriptable object file PlayerAnimatorHashIDs.
			PlayerAnimatorHashIDs s = SingleTon<PlayerAnimatorHashIDs>.Instance;
			this.animStates = s.states;
			this.animParameters = s.parameters;

			//Get  animator
			_animator = GetComponent<Animator> ();
			// Base speed is 0.2, and Update puts it back to this value every frame unless the game
			// is paused; the keypad keys and SetAnimatorSpeed change the base itself.
			_animator.speed = animatorSpeed;
		}

		void Update ()
		{
			if (SingleTon<GameManager>.Instance.gameState == GameManager.GameState.Paused)
			{
				_animator.speed = 0;

				return;
			}

			// The reset to animatorSpeed happens every frame, so a speed set elsewhere lasts
			// only while it is also the base.
			if (_animator.speed != animatorSpeed)
			{
				_animator.speed = animatorSpeed;
			}

			if (GetCurrentStateHash(0) == animStates.idleState)
			{
				Debug.Log("Is in Idle state");
			}


			if (Input.GetKeyDown(KeyCode.KeypadMinus))
			{
				// Minus lowers speed by 0.5 only at 1 or above, so it never drops below 0.5 this
				// way; for example 1.0 becomes 0.5.
				animatorSpeed = _animator.speed = _animator.speed >= 1f ? _animator.speed - 0.5f : _animator.speed;
			}
			else if (Input.GetKeyDown(KeyCode.KeypadPlus))
			{
				// Plus adds 0.5 up to a ceiling of 5.0; for example 4.5 becomes 5.0, and 5.0 stays
				// as it is.
				animatorSpeed = _animator.speed = _animator.speed <= 4.5f ? 
					_animator.speed + 0.5f : 
				    _animator.speed;
			}

			// TS_GetHitCountStarted keeps counting seconds while there is at least one hit, and
			// callers reset it.
			if (GetHitCounter > 0)
			{
				TS_GetHitCountStarted += Time.deltaTime;
			}
		}
		/// <summary>
		/// Determines whether the animator <see cref="PlayerAnimController"/> is in transition.
		/// </summary>
		/// <returns><c>true</c> if the animator <see cref="PlayerAnimController"/> is in transition; otherwise, <c>false</c>.</returns>
		public bool IsInTransition(int layer = 0)
		{
			return _animator.IsInTransition(layer);
		}
		/// <summary>
		/// Determines whether this instance is in state with the specified stateName.
		/// </summary>
		/// <returns><c>true</c> if this instance is in the specified stateName; otherwise, <c>false</c>.</returns>
		/// <param name="stateName">String identifier for State.</param>
		public bool IsInState(string stateName, int layer = 0)
		{
			if(_animator)
			{
				// Returns false during a transition even when the current state name matches.
				return _animator.GetCurrentAnimatorStateInfo(layer).IsName(stateName) && !_animator.IsInTransition(layer);
			}
			return false;
		}
		/// <summary>
		/// Determines whether this instance is in state with the specified state.
		/// </summary>
		/// <returns><c>true</c> if this instance is in the specified state; otherwise, <c>false</c>.</returns>
		/// <param name="state">AnimationState identifier</param>
		public bool IsInState (int state, int layer = 0)
		{
			return GetCurrentStateHash(layer) == state;
		}

		//check if animator playing any attack animation
		public bool IsPlayingAttackAnim(int layer = 0)
		{
			return _animator.GetCurrentAnimatorStateInfo(layer).IsTag(attackAnimsTag);
		}

		/// <summary>
		/// gets normalized time of animation playing, gets the decimals only thus always 0...1
		/// </summary>
		/// <param name="layer">Layer.</param>
		public float GetNormalizedTime (int layer = 0)
		{
			// The % 1 drops the loop count, so 2.3 becomes 0.3; the completion of an earlier loop
			// is lost.
			return _animator.GetCurrentAnimatorStateInfo(layer).normalizedTime % 1;
		}

		/// <summary>
		/// Returns current animator state hash.
		/// </summary>
		/// <returns>The current state hash.</returns>
		/// <param name="layer">Layer.</param>
		public int GetCurrentStateHash(int layer = 0)
		{
	        if (_animator)
	        {
	            return _animator.GetCurrentAnimatorStateInfo(layer).shortNameHash;
	        }

	        // 0 means there is no animator; a real state hash can also be 0.
	        return 0;
		}

		/// <summary>
		/// Sets the player to combat state. If True updates to Combat anim-set, False to Idle anim-set.
		/// </summary>
		/// <param name="val">If set to <c>true</c> value.</param>
		public void SetCombatState (bool val)
		{
	        if(_animator)
			    _animator.SetBool (animParameters.isInCombatState, val);
		}

		public void SetAttackIndex (int val)
		{
	        if (_animator)
			    _animator.SetInteger (animParameters.attackIndex, val);
		}

		public AttackState GetAttackState()
		{
			return _animator.GetBehaviour<AttackState> ();
		}

		public void SetIntroAnimation(bool val)
		{
			if (_animator != null)
				_animator.SetBool ("IntroAnim", val);
		}

		public void SetBlockVal(float hitarea, float dir)
		{
			if (_animator != null)
			{
				_animator.SetFloat ("HitPart", hitarea);
				_animator.SetFloat ("Direction", dir);
			}
		}

		public void SetBlockTrigger()
		{
			_animator.SetTrigger ("BlockNow");
		}

		public void SetBlock(bool val)
		{
	        if (_animator)
			    _animator.SetBool ("Block", val);
		}

		public void SetMoveSpeed (float val)
		{
	        if (_animator)
			    _animator.SetFloat ("Speed", val);
		}

		public float GetCurrentAnimationLength(int layer = 0)
		{
			return _animator.GetCurrentAnimatorStateInfo (layer).length;
		}

		public void SetSpecialMove(bool isVictim)
		{
	        if (_animator)
	        {
	            _animator.SetBool("Grapple", true);
	            _animator.SetBool("IsVictim", isVictim);
	        }
		}

		public void SetDeadIdle()
		{
	        if (_animator)
			    _animator.SetBool("DeadIdle", true);
		}

		public void SetFinisherMove(bool val)
		{
	        if (_animator)
	        {
	            _animator.SetBool("DeadIdle", false);
	            _animator.SetBool("FinisherMove", val);
	            _animator.SetBool("Death", false);
	        }
		}
		public void SetFinisherMoveID(SpecialMoveID finisherID)
		{
	        if (_animator)
	        {
	            _animator.SetInteger("FinisherID", (int)finisherID);
	        }
		}
		public void SetSpecialMoveID(SpecialAttackID specialID)
		{
	        if (_animator)
	        {
	            _animator.SetInteger("SpecialMoveId", (int)specialID);
	        }
		}

		public void SetDeathAnim()
		{
	        if (_animator)
	        {
	            _animator.SetBool("DeadIdle", false);
	            _animator.SetBool("Death", true);
	        }
		}

		public PlayerCombatAnimSets GetAnimSet()
		{
			PlayerCombatAnimSets animSet = PlayerCombatAnimSets.Max;

	        Debug.Log(_animator.name);

			if (_animator.runtimeAnimatorController.name.Contains ("Set_01"))
			{
				animSet = PlayerCombatAnimSets.Set_1;
			}
			else if (_animator.runtimeAnimatorController.name.Contains ("Set_02"))
			{
				animSet = PlayerCombatAnimSets.Set_2;
			}
			else if (_animator.runtimeAnimatorController.name.Contains ("Set_03"))
			{
				animSet = PlayerCombatAnimSets.Set_3;
			}
			else if (_animator.runtimeAnimatorController.name.Contains ("Set_04"))
			{
				animSet = PlayerCombatAnimSets.Set_4;
			}
			else if (_animator.runtimeAnimatorController.name.Contains ("Set_05"))
			{
				animSet = PlayerCombatAnimSets.Set_5;
			}
			else if (_animator.runtimeAnimatorController.name.Contains ("Set_06"))
			{
				animSet = PlayerCombatAnimSets.Set_6;
			}
			else if (_animator.runtimeAnimatorController.name.Contains ("Set_07"))
			{
				animSet = PlayerCombatAnimSets.Set_7;
			}
			else if (_animator.runtimeAnimatorController.name.Contains ("Set_08"))
			{
				animSet = PlayerCombatAnimSets.Set_8;
			}

			return animSet;
		}

		public bool GetSpecialMove()
		{
			return _animator.GetBool ("Grapple");
		}

		public void ActivateGotHitTrigger()
		{
			_animator.SetTrigger("GotHit");
			// Clears the attack index when hit, so an interrupted attack does not resume.
			this.SetAttackIndex (0);
		}

		public void SetGetHitVals(float bodyPart, float dir, bool isHeavy)
		{
			StartCoroutine (SetHitVals (bodyPart, dir, isHeavy));
		}
		IEnumerator SetHitVals(float bodyPart, float dir, bool isHeavy)
		{
			float bodyPartVal = _animator.GetFloat ("HitPart");
			float dirVal = _animator.GetFloat ("Direction");

			_animator.SetBool ("IsHeavyAttack", isHeavy);

			float t = 0, rate = 20;

			while(t < 1)
			{
				// With rate 20 the blend lasts about 1/20 s (around 3 frames at 60 fps); lerping
				// from the value already moved each step eases in faster than linear.
				t += Time.deltaTime * rate;
				
				bodyPartVal = Mathf.Lerp (bodyPartVal, bodyPart, t);

				dirVal = Mathf.Lerp (dirVal, dir, t);

				//set to animator
				_animator.SetFloat ("HitPart", bodyPartVal);
				_animator.SetFloat ("Direction", dirVal);

				yield return null;
			}

			// Snaps to the exact target, because the last lerp step can land short of it.
			bodyPartVal = bodyPart;
			dirVal = dir;

			//set to animator
			_animator.SetFloat ("HitPart", bodyPartVal);
			_animator.SetFloat ("Direction", dirVal);
		}

		public void TakeStep(bool val, float dir)
		{
			_animator.SetBool ("TakeStep", val);
			_animator.SetFloat ("Direction", dir);
		}

		public void SetAnimatorSpeed(float val, float time)
		{
			StartCoroutine (SetAnimatorSpeedTo(val, time));
		}

	    public bool IsInHeavyAttackState()
	    {
	        if (_animator)
	        {
	            // These hashes are short names on layer 0, so any state named HeavyAttack1 to 3 on
	            // that layer matches.
	            int h1 = Animator.StringToHash("HeavyAttack1");
	            int h2 = Animator.StringToHash("HeavyAttack2");
	            int h3 = Animator.StringToHash("HeavyAttack3");

	            int s = this._animator.GetCurrentAnimatorStateInfo(0).shortNameHash;

	            return s == h1 || s == h2 || s == h3;
	        }

	        return false;
	    }

		IEnumerator SetAnimatorSpeedTo(float val, float time)
		{
			// The ramp lasts time seconds, then the new speed becomes the base.
			float t = 0, rate = 1f / time;

			while (t < 1)
			{
				t += Time.deltaTime * rate;

				_animator.speed = Mathf.Lerp (_animator.speed, val, t);

				yield return null;
			}

			animatorSpeed = _animator.speed = val;
		}
	}
}
