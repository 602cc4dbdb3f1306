using UnityEngine;
using System;
using static Privador.GameConsts.Enums;

namespace Privador
{
	[RequireComponent(typeof(PlayerHealth)), RequireComponent(typeof(PlayerController)), RequireComponent(typeof(PlayerAnimController))]
	public class Player : MonoBehaviour 
	{
		/// <summary>
		/// The player type.
		/// </summary>
		public PlayerType playerType;

		/// <summary>
		/// Current state of the player. For Debug purpose. Primary state switching logic in StateMAchine.Current.state.
		/// </summary>
		public GameConsts.Enums.PlayerStates playerState;

		/// <summary>
		/// State machine of the player.
		/// Choose player state or set its state and pass the input to <Player>.HandleInput(...).
		/// </summary>
		StateMachine _playerStateMachine;

		/// <summary>
		/// Ref to akira own boxing cloths when inside boxing ring
		/// </summary>
		GameObject _boxingCloths;
		/// <summary>
		/// Ref to akira own default regular cloths gameobject
		/// </summary>
		GameObject _normalCloths;

		/// <summary>
		/// The special attack identifier.
		/// </summary>
		public SpecialAttackID m_SpecialMoveId = SpecialAttackID.SpecialMove1;

		/// <summary>
		/// The finisher move identifier.
		/// </summary>
		[HideInInspector] 	
		public SpecialMoveID m_FinisherMoveId1 = SpecialMoveID.FinisherMove1;
		[HideInInspector] 
		public SpecialMoveID m_FinisherMoveId2 = SpecialMoveID.FinisherMove2;

		/// <summary>
		/// Inspector set player properties of each player.
		/// All default props can be found in `PlayerProperties.cs` attached to Managers1 gameobject.
		/// Values set here will overrdide `PlayerProperties.cs`.
		/// </summary>
		public PlayerProperties.PlayerProps properties = new PlayerProperties.PlayerProps();

		/// <summary>
		/// Upgraded ability levels *MUST* me set before calling `Player.SetUpPlayer();` method.<br/>
		/// </summary>
		int _healthAbilityLvl = -1, _attackAbilityLvl = -1, _specialAbilityLvl = -1;

		/// <summary>
		/// Retrieve instance of PlayerHealth component. This Player component must always have a certain components attached.
		/// Do not allow, deleting these component manually.
		/// </summary>
		public PlayerHealth Health
		{
			get
			{
				// Adds the component if it is missing, so this getter never returns null but may
				// create a fresh, unconfigured component.
				return GlobalHelper.GetOrAddComponent<PlayerHealth>(transform);
			}
		}

		/// <summary>
		/// Retrieve instance of PlayerAnimController component. This Player component must always have a certain components attached.
		/// Do not allow, deleting these component manually.
		/// </summary>
		public PlayerAnimController AnimController
		{
			get
			{
				return GlobalHelper.GetOrAddComponent<PlayerAnimController>(transform);
			}
		}
		/// <summary>
		/// Retrieve instance of PlayerController component. This Player component must always have a certain components attached.
		/// Do not allow, deleting these component manually.
		/// </summary>
		public PlayerController Controller
		{
			get
			{
				return GlobalHelper.GetOrAddComponent<PlayerController>(transform);
			}
		}
		/// <summary>
		/// Retrieve instance of PlayerCombat component. This Player component must always have a certain components attached.
		/// Do not allow, deleting these component manually.
		/// </summary>
		public PlayerCombat Combat
		{
			get
			{
				// PlayerCombat is not in RequireComponent, so this call is the only thing that
				// guarantees it exists.
				return GlobalHelper.GetOrAddComponent<PlayerCombat>(transform);
			}
		}

		/// <summary>
		/// The state machine is built in Awake so other components can call ChangeState or
		/// HandleInput from their own Start without hitting a null machine.
		/// </summary>
		void Awake ()
		{
			ConfigureStateMachine();

			//Initialize sm script's for all available player special moves.
			SingleTon<SpecialMoveManager>.Instance.Init();
		}

		void Start () 
		{
			// Runs in Start rather than Awake so the child cloth objects are found after the
			// hierarchy is fully built.
			SetupAkiraTexture();

			//change to mobile shader
			var meshRenderers = GetComponentsInChildren<SkinnedMeshRenderer>();
			foreach (var meshRend in meshRenderers)
			{
				// Changes the shared material, so every renderer using that material is switched,
				// not just this player's copy.
				meshRend.sharedMaterial.shader = Shader.Find ("Mobile/Unlit (Supports Lightmap)");
			}
		}

		void SetupAkiraTexture()
		{
			// Only Player1 has the two cloth meshes; other player types skip this and keep
			// whatever is active in the prefab.
			if (playerType == PlayerType.Player1) 
			{
				//Player 1 - Akira, 
				//find cloth gameobj mesh. BoxingCloths: "Body_01Geo"
				_boxingCloths = GlobalHelper.FindChildGameObject (transform, "Body_01Geo", true);
				//NormalCloths: "Body_geo"
				_normalCloths = GlobalHelper.FindChildGameObject (transform, "Body_geo", true);

				//set enabled if level is boxing or in boxingplatform sandbox else set regular cloths.
				if (Application.loadedLevelName.Contains("Boxing"))
				{
					// Any scene whose name contains "Boxing" gets the boxing cloths, so renaming
					// scenes changes which outfit appears.
					_boxingCloths.SetActive(true);
					_normalCloths.SetActive(false);
				}
				else
				{
					_boxingCloths.SetActive(false);
					_normalCloths.SetActive(true);
				}
			}
		}

		void Update () 
		{
			// While paused neither the state machine nor the debug playerState is advanced.
			if (SingleTon<GameManager>.Instance.gameState == GameManager.GameState.Paused)
			{
				return;
			}

			//...states update...
			if (_playerStateMachine == null) 
			{
				// Only logs; the Update call below still runs and throws if the machine is null.
				Debug.Log ("Player State machine is null");
			}

			//Update Player State machine
			_playerStateMachine.Update ();
			//For Debugging purpose - Display current state of player.
			//* Primay state of state machine - `StateMachine.Current.state
			playerState = (GameConsts.Enums.PlayerStates)_playerStateMachine.CurrentState.StateID;
		}
		
		/// <summary>
		/// Setups the player in the arena. Must be called after `PlayerXPSaveSystem` gets initialized & before `PlayerUI.SetupUI()`
		/// </summary>
		public void SetUpPlayer()
		{
			Debug.Log ("Setup Player Func : " + this.gameObject.name);
			
			//Set-up player based on its type
			if (playerType == PlayerType.NONE) 
			{
				// Debug.Break pauses the editor only, so in a build this just logs and returns
				// with properties left at their inspector values.
				Debug.LogError ("Player.cs script is attached to an object and player type is set to NONE", this);
				Debug.Break();

				return;
			}

			// AIFighter gets no ability levels, so its levels stay -1 and the check below keeps
			// its inspector properties.
			switch (playerType) 
			{
	            case PlayerType.Player1:
	                if (this.gameObject.tag != "Player1") 
	                {
					    gameObject.tag = "Player1";
	                }

	                //Get player ability levels
	                SetAbilityLevels(playerType);
	                break;

	            case PlayerType.Player2:
	                if (this.gameObject.tag != "Player2") 
	                {
					    gameObject.tag = "Player2";
	                }
	                //Get player ability levels
	                SetAbilityLevels(playerType);
	                break;

	            case PlayerType.AIFighter:
	                if (this.gameObject.tag != "AIFighter") 
	                {
	                    gameObject.tag = "AIFighter";
	                }
	                break;
			}

	        // Go for local properties? 
	        if (_healthAbilityLvl >= 0 && _attackAbilityLvl >= 0 && _specialAbilityLvl >= 0)
	        {
	            properties = SingleTon<PlayerProperties>.Instance.GetPlayerProps(_healthAbilityLvl, _attackAbilityLvl, _specialAbilityLvl);
	        }
	        else
	        {
	            Debug.LogError("Some Player ability level is -1 so not fetching properties...");
	        }
	    }

		/// <summary>
		/// Player levels are saved when a player gets killed (saved in `OnPlayerDead`) along with matches won and cash reward.<br/> 
		/// Works properly when you are just starting the game and playing back again after a match killing the possibilities of saved level lost on playing a match.
		/// </summary>
		/// <param name="playerType">Player type.</param>
		void SetAbilityLevels(PlayerType playerType)
		{
	        // Any type other than Player1 reads player2's save data, so this must only be called
	        // for Player1 or Player2.
	        Players p = playerType == PlayerType.Player1 ? SingleTon<GameManager>.Instance.player1 : SingleTon<GameManager>.Instance.player2;
	        _healthAbilityLvl = SingleTon<PlayerXPSaveSystem>.Instance.GetAbilityLevel(p, PlayerAbilities.Health);
	        _attackAbilityLvl = SingleTon<PlayerXPSaveSystem>.Instance.GetAbilityLevel(p, PlayerAbilities.Attack);
	        _specialAbilityLvl = SingleTon<PlayerXPSaveSystem>.Instance.GetAbilityLevel(p, PlayerAbilities.Special);
		}

		/// <summary>
		/// Configures the state machine.
		/// </summary>
		void ConfigureStateMachine()
		{
			//State Machine
			_playerStateMachine = new StateMachine();

			//Create states.
	        PlayerStates.Idle _idleState = new PlayerStates.Idle (this);
			// Every state receives this Player so it can reach the animator, controller and health
			// components.
			PlayerStates.Intro _introState = new PlayerStates.Intro(this);
			PlayerStates.Walk _walkState = new PlayerStates.Walk(this);
			PlayerStates.Combat _combatState = new PlayerStates.Combat(this);
			PlayerStates.Block _blockState = new PlayerStates.Block (this);
			PlayerStates.SpecialMove _specialMoveState = new PlayerStates.SpecialMove (this);
			PlayerStates.SpecialMoveReceive _specialMoveReceiveState = new PlayerStates.SpecialMoveReceive (this);
			PlayerStates.SpecialMoveWaitState _specialMoveWaitState = new PlayerStates.SpecialMoveWaitState (this);
			PlayerStates.FinisherMove _finisherMoveState = new PlayerStates.FinisherMove (this);
			PlayerStates.FinisherMoveReceive _finisherMoveReceivingState = new PlayerStates.FinisherMoveReceive (this);

			//Add states.
			_playerStateMachine.AddState(_idleState);
			_playerStateMachine.AddState(_introState);
			_playerStateMachine.AddState(_walkState);
			_playerStateMachine.AddState(_combatState);
			_playerStateMachine.AddState(_blockState);
			_playerStateMachine.AddState(_specialMoveState);
			_playerStateMachine.AddState(_specialMoveReceiveState);
			_playerStateMachine.AddState(_specialMoveWaitState);
			_playerStateMachine.AddState(_finisherMoveState);
			_playerStateMachine.AddState(_finisherMoveReceivingState);

			//Set initial state.
			_playerStateMachine.ChangeState ((uint)GameConsts.Enums.PlayerStates.Idle);
		}

		/// <summary>
		/// Processes input.
		/// </summary>
		/// <param name="inputData">Input data.</param>
		public void HandleInput(PlayerInputData inputData)
		{
			// Input goes to whichever state is current, so the same input can do different things
			// in different states.
			CurrentStateMachineState.ProcessInput (inputData);
		}
		/// <summary>
		/// Changes the state of player.
		/// </summary>
		/// <param name="toState">To state.</param>
		public void ChangeState (GameConsts.Enums.PlayerStates toState)
		{
			_playerStateMachine.ChangeState ((uint)toState);
		}

		/// <summary>
		/// Gets the state of the current state-machine.
		/// </summary>
		/// <value>The state of the current state machine.</value>
		public FSMState CurrentStateMachineState
		{
			get
			{
				return _playerStateMachine.CurrentState;
			}
		}

		/// <summary>
		/// Gets the current state of the player.
		/// </summary>
		/// <value>The state of the current player.</value>
		public GameConsts.Enums.PlayerStates CurrentPlayerState
		{
			get
			{
				// Assumes each state's StateID lines up with the PlayerStates enum values.
				return (GameConsts.Enums.PlayerStates)_playerStateMachine.CurrentState.StateID;
			}
		}
	}
}
