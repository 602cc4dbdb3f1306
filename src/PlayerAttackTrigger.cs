using UnityEngine;
using System.Collections.Generic;
using Privador;
using static Privador.GameConsts.Enums;

/// <summary>
/// Recieves damage points of the hit performed by its player (`thisPlayer) and passes it to the other player whom it HITTED.
/// Player Attack part(s) - head, shoulders, arms, hands, chest, stomach, legs, feet
/// </summary>
public class PlayerAttackTrigger : MonoBehaviour 
{
	//player (owner)
	public GameObject thisPlayer;
	public PlayerAttackParts attackPart;

	int _frameCount;

    PlayerCombat _playerCombat;
    Player _player;
    SphereCollider _collider;

	bool _isHitRegisterd = false;

    public List<HitRecognizer> hitRecognizers = new List<HitRecognizer>();

	int _waitForFrames = 3;

	void Start()
	{
		// The part is worked out from the GameObject name, so renaming a bone trigger changes the
		// attack part, and its sound.
		this.SetAttackPart ();

        _collider = GetComponent<SphereCollider>();
        _playerCombat = GetComponentInParent<PlayerCombat> ();
        _player = GetComponentInParent<Player> ();
	}

	/// <summary>
	/// Sets the type of body part used for attack.
	/// </summary>
	void SetAttackPart()
	{
		if (this.name.Contains ("Head") || this.name.Contains("Neck")) 
		{
			this.attackPart = PlayerAttackParts.Head;
		}
		else if (this.name.Contains ("R_Elbow")) 
		{
			this.attackPart = PlayerAttackParts.RightElbow;
		}
		else if (this.name.Contains ("L_Elbow")) 
		{
			this.attackPart = PlayerAttackParts.LeftElbow;
		}
		else if (this.name.Contains ("R_Wrist")) 
		{
			this.attackPart = PlayerAttackParts.RightWrist;
		}
		else if (this.name.Contains ("L_Wrist")) 
		{
			this.attackPart = PlayerAttackParts.LeftWrist;
		}
		else if (this.name.Contains ("R_Knee")) 
		{
			this.attackPart = PlayerAttackParts.RightKnee;
		}
		else if (this.name.Contains ("L_Knee")) 
		{
			this.attackPart = PlayerAttackParts.LeftKnee;
		}
		else if (this.name.Contains ("R_Ankle")) 
		{
			this.attackPart = PlayerAttackParts.RightFoot;
		}
		else if (this.name.Contains ("L_Ankle")) 
		{
			this.attackPart = PlayerAttackParts.LeftFoot;
		}
	}

	/// <summary>
	/// Event when this trigger collider collided with other collider.
	/// </summary>
	void OnTriggerEnter(Collider other) //other = player
	{
		var hr = other.GetComponent<HitRecognizer>();

		//Registered hit with other player who is different from self
		if (hr != null && !_isHitRegisterd)
		{
			// Skips hit recognizers on its own body but does not set the flag, so a later hit on
			// the opponent still registers.
			if (hr.Player == _player)
			{
				return;
			}

			// Read at the moment of contact, so it reflects the animator state on this frame.
			var isHeavyAttack = _player.AnimController.IsInHeavyAttackState();

            //play sfx
            if(IsAttackingWithHand())
            {
                SingleTon<AudioManager>.Instance.Play(SingleTon<LevelAudioHolder>.Instance.GetPunchSFX(), this.transform);
            }
            else
            {
                SingleTon<AudioManager>.Instance.Play(SingleTon<LevelAudioHolder>.Instance.GetKickSFX(), this.transform);
            }

			hr.RegisterHit ((int)_playerCombat.GetCurrentAttackHitArea(), (int)_playerCombat.CurrentAttackHitDirection(), _playerCombat.GetCurrentAttackDamage(), isHeavyAttack);

            if (_player.playerType == PlayerType.Player1)
            {
                var multiplier = SingleTon<GameManager>.Instance.IsPowerUpEnabled(PowerupFlags.DoubleXP) ? GameConsts.Consts.xpMultiplier : 1;
                // Only Player1 earns XP: 10 per hit, or 20 with DoubleXP.
                SingleTon<PlayerXPSystem>.Instance.AddAttackXP(GameConsts.Consts.attackXP * multiplier);
            }

			//set flag to disable other trigger calls
			_isHitRegisterd = true;
		}
	}

    private bool IsAttackingWithHand()
    {
        return attackPart == PlayerAttackParts.RightWrist || attackPart == PlayerAttackParts.LeftWrist || attackPart == PlayerAttackParts.LeftElbow || attackPart == PlayerAttackParts.RightElbow;
    }

	void Update()
	{

	}

	/// <summary>
	/// Enables the attack trigger.
	/// </summary>
	/// <param name="val">If set to <c>true</c> value.</param>
	public void EnableAttackTrigger(bool val)
	{
		// Only acts on a real change, so repeating the same value does not reset the one-hit flag
		// in the middle of a swing.
		if (_collider && _collider.enabled != val)
		{
            _collider.enabled = val;

			// Enabling the trigger clears the flag so one new hit can register; disabling sets it
			// so late contacts are ignored.
			_isHitRegisterd = !val;
		}
	}
}
