using UnityEngine;

namespace Privador
{
	/// <summary>
	/// types of animator variables exists - float, int, bool, trigger
	/// float i.e. for speed and direction of Move1
	/// 
	/// int i.e. AttackIndex for Combat1
	/// 
	/// bool Select.Idle.Variable and Select.Idle.tySelectSpeed for Select1
	/// 
	/// Singleton scriptableObject class
	/// </summary>
	public class PlayerAnimatorHashIDs : SingleTon<PlayerAnimatorHashIDs>
	{
		/// <summary>
		/// Contains hashID for all states in PlayerAnimatorHashIDs.
		/// </summary>
		[System.Serializable]
		public class States
		{
			public int idleState;

			public int lA_rightHook;
			public int lA_leftHook;
			public int lA_rightUppercut;

			public int hA_midKickRight;
			public int hA_midKickLeft;
			public int hA_pushKick;
		}
		/// <summary>
		/// Conatins hashID for all animator parameters in PlayerAnimatorHashIDs.
		/// </summary>
		[System.Serializable]
		public class Parameters
		{
			public int speed;
			public int direction;

			public int isInCombatState;
			public int attackIndex;
		}

		public States states = new States();
		public Parameters parameters = new Parameters();

		void Awake()
		{

			// Full-path hashes ("Layer.State") compare against fullPathHash, not shortNameHash, so
			// these do not match GetCurrentStateHash.
			states.idleState = Animator.StringToHash ("Idle.Idle");

			states.lA_rightHook = Animator.StringToHash ("LightAttacks.LightAttack1");
			states.lA_leftHook = Animator.StringToHash ("LightAttacks.LightAttack2");
			states.lA_rightUppercut = Animator.StringToHash ("LightAttacks.LightAttack3");

			states.hA_midKickRight = Animator.StringToHash ("HeavyAttacks.HeavyAttack1");
			states.hA_midKickLeft = Animator.StringToHash ("HeavyAttacks.HeavyAttack2");
			states.hA_pushKick = Animator.StringToHash ("HeavyAttacks.HeavyAttack3");

			parameters.speed = Animator.StringToHash ("Speed");

			parameters.direction = Animator.StringToHash ("Direction");

			// The parameter name "IsInCombat" must match the animator controller's name exactly,
			// or SetBool silently does nothing.
			parameters.isInCombatState = Animator.StringToHash ("IsInCombat");
			parameters.attackIndex = Animator.StringToHash ("AttackIndex");
		}
	}
}
