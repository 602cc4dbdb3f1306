using UnityEngine;
using static Privador.GameConsts.Enums;
using Privador;
using PlayerStates = Privador.GameConsts.Enums.PlayerStates;

/// <summary>
/// This script recognizes the hit on player objects. It applies the damage and the hit
/// reaction to the player. It also holds parameters for the weight of the object
/// </summary>
/// 

public class HitRecognizer : MonoBehaviour {
	//This could be set according to the weight of the player
	public int weight;
	public BodyPart bodyPart;

	private PlayerAnimController _playerAnimController;
	private Player _player;

	public Player Player{
		get
		{
			return _player;
		}
	}


	private GameObject _punchParticle;


	// Use this for initialization
	void Start () {
		// Both are found in parents, so this must sit under the Player hierarchy. RegisterHit
		// relies on both.
		_playerAnimController = GetComponentInParent<PlayerAnimController> ();
		_player = GetComponentInParent<Player> ();

    }

	/// <summary>
	/// Called when the player is hit from the opponent's attack.
	/// Applies the damage and plays the hit reaction
	/// </summary>
	/// 
	/// 
	public void RegisterHit(int hitPart,int direction,int damage, bool isHeavy){
		//Spawn the particle effect when player gets hit. Lets you see the collision
        SpawnPunchParticle();

		// Player1 plays a grunt and the other side plays an impact sound.
		if(Player.playerType == PlayerType.Player1)
			SingleTon<AudioManager>.Instance.Play(SingleTon<LevelAudioHolder>.Instance.femaleGrunt, transform);
		else
			SingleTon<AudioManager>.Instance.Play(SingleTon<LevelAudioHolder>.Instance.impact, transform);
		
		// Adds CameraShake to the main camera on the first hit and reuses it afterwards.
		CameraShake shake=  GlobalHelper.GetOrAddComponent<CameraShake>(Camera.main.transform);
		shake.Shake (0.05f,0.05f);
		// Blocked hits take 25% damage, truncated (10 gives 2, 3 gives 0), and play no hit
		// reaction. Only Player1 earns health XP, multiplied while DoubleXP is active.
		if (_player.CurrentPlayerState == PlayerStates.Block) {
			//reduced damage on block
			_player.Health.DoDamage((int)(damage * 0.25f));
			if(_player.playerType == PlayerType.Player1){
				int multiple = SingleTon<GameManager>.Instance.IsPowerUpEnabled(PowerupFlags.DoubleXP) ? GameConsts.Consts.xpMultiplier : 1;
				SingleTon<PlayerXPSystem>.Instance.AddHealthXP(GameConsts.Consts.healthXP * multiple);

				// Handle the tutorial instructions
				if(SingleTon<GameManager>.Instance.IsTutorialActive)
					SingleTon<TutorialManager>.Instance.DoneAction(CombatActions.PerformBlock);
				
			}
			return;
		}
		else{
			// Near the edges, full damage applies but the hit reaction animation is skipped.
			if(_player.Controller.IsNearEdges){
				_player.Health.DoDamage(damage);
				return;
			}
		}
		
		// Only unblocked hits away from the edges reach this point and play the hit reaction.
		_playerAnimController.ActivateGotHitTrigger ();
		_playerAnimController.SetGetHitVals (hitPart, direction, isHeavy);
		_player.Health.DoDamage (damage);

	}

    private void SpawnPunchParticle()
    {

		// 1 is a normal hit and 2 is a blocked hit.
		int particleType = 1;
		
		if (_player.CurrentPlayerState == PlayerStates.Block) {
			particleType = 2;
		}

        switch(particleType)
        {
            case 1:
                {
				// The integer Range excludes 10, so the result is 1 to 9, and Hit_2 is picked 5
				// times in 9.
				if(Random.Range(1,10) <= 5)
					_punchParticle = Instantiate(Resources.Load("Particles/Hit_2")as GameObject,transform.position,Quaternion.identity) as GameObject;
					else
						_punchParticle = Instantiate(Resources.Load("Particles/Hit_1")as GameObject,transform.position,Quaternion.identity) as GameObject;
                }
                break;
            case 2:
                {
                    // Only the latest spawned particle is kept in _punchParticle.
                    _punchParticle = Instantiate(Resources.Load("Particles/Punch4_fx")as GameObject,transform.position,Quaternion.identity) as GameObject;
                }
                break;
        }
    }
}
