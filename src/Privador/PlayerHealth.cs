/*
 * Tracks a fighter's hit points and keeps the HUD health bar in step. Damage, healing and the HP
 * booster power-up change Health and report the change to HUD where the code calls it. Start takes
 * the maximum from the player's properties and records the booster base after any first-fight
 * reduction. Update applies or removes the booster as the power-up is switched on or off.
 */
using UnityEngine;

namespace Privador {
    using static GameConsts.Enums;

    public class PlayerHealth : MonoBehaviour
    {
        /// <summary>
        /// Can go below zero; IsDead treats 0 or less as dead.
        /// </summary>
        public int Health { get; private set; }
        /// <summary>
        /// Copied from Health every frame; this class does not read it.
        /// </summary>
        public int currentHealth;
        public int maxHealth = 100;

        Player _player;
        bool _isHealthBoosterActivated = false;
        int _baseMaxHealth = 100;

        void Start()
        {
            _player = GetComponent<Player>();
            maxHealth = _player.properties.health;
            Health = maxHealth;
            // Player2 in the first fight starts with maximum and current health scaled to a
            // quarter, so 100 becomes 25.
            if(SingleTon<GameManager>.Instance.IsFirstFight &&
               _player.playerType == PlayerType.Player2)
            {
                ReduceTotalHealthBy(0.25f);
            }
            _baseMaxHealth = maxHealth;
            HUD.Instance.UpdatePlayerHealthBar(-maxHealth, maxHealth, _player.playerType);
        }

        void Update()
        {
            CheckHealthBooster();

            currentHealth = Health;
            // Pressing D damages an object whose tag contains Player2, and E one tagged Player1,
            // by half the maximum: 50 of 100.
            if (Input.GetKeyDown(KeyCode.D) && tag.Contains("Player2"))
            {
                DoDamage((int)(maxHealth * .5f));
            }
            if (Input.GetKeyDown(KeyCode.E) && tag.Contains("Player1"))
            {
                DoDamage((int)(maxHealth * .5f));
            }
        }

        /// <summary>
        /// Ignored during the tutorial. Hits below 100 also feed this player's special move meter.
        /// </summary>
        public void DoDamage(int val)
        {
            if (SingleTon<GameManager>.Instance.IsTutorialActive)
            { return; }

            Health -=val;
            if (HUD.Instance)
            {
                if (val < 100)
                {
                    HUD.Instance.FillSpecialMoveMeter(val, _player ? _player.playerType : PlayerType.NONE);
                }
                HUD.Instance.UpdatePlayerHealthBar(val, maxHealth, _player.playerType);
            }
        }

        public void DoDamageSpecailAttack(int val)
        {
            if (SingleTon<GameManager>.Instance.IsTutorialActive)
            { return; }

            Health -= val;
            if (HUD.Instance)
            {
                HUD.Instance.UpdatePlayerHealthBar(val, maxHealth, _player.playerType);
            }
        }

        void CheckHealthBooster()
        {
            if(SingleTon<GameManager>.Instance.IsPowerUpEnabled(PowerupFlags.HPBooster)
               && _player.playerType == PlayerType.Player1
               && !_isHealthBoosterActivated)
            {
                EnableHealthBooster(1);
                _isHealthBoosterActivated = true;
            }
            else if(_isHealthBoosterActivated && 
                    !SingleTon<GameManager>.Instance.IsPowerUpEnabled(PowerupFlags.HPBooster))
            {
                EnableHealthBooster(-1);
                _isHealthBoosterActivated = false;
            }
        }

        public void Revive()
        {
            Health = maxHealth;
            HUD.Instance.UpdatePlayerHealthBar(-maxHealth, maxHealth, _player.playerType);
        }

        public void EnableHealthBooster(int multiplier)
        {
            // Booster size always comes from _baseMaxHealth, so a call with 1 and a later call
            // with -1 cancel. With base 100 and a boost of 0.2, Health and maxHealth both rise by
            // 20 and later fall by 20. The HUD receives the missing amount, maxHealth - Health.
            int healthToAdd = (int)(_baseMaxHealth * GameConsts.Consts.healthBoostPercent * multiplier);
            Health += healthToAdd;
            maxHealth += healthToAdd;
            HUD.Instance.EnableHealthBoosterPowerUp(GameConsts.Consts.healthBoostPercent, multiplier == 1);
            HUD.Instance.UpdatePlayerHealthBar(maxHealth - Health, maxHealth,_player.playerType);
        }

        public bool IsDead()
        {
            return Health <= 0;
        }

        public void Heal(float percentage)
        {
            // Adds a percent of maxHealth, truncated, then caps the result: 25 with maxHealth 80
            // adds 20.
            var howMuch = maxHealth * (percentage / 100f);
            Health += (int)howMuch;
            if (Health > maxHealth)
                Health = maxHealth;
        }

        /// <summary>
        /// Scales both values to the fraction rather than subtracting it, truncating: 0.25 turns
        /// 100/100 into 25/25.
        /// </summary>
        public void ReduceTotalHealthBy(float fraction)
        {
            maxHealth = (int)(maxHealth * fraction);
            Health = (int)(Health * fraction);
        }

        public int GetCurrentHealthPercentage()
        {
            // Truncates: 37 of 80 is 46.25, so it returns 46.
            return (int)((Health * 1.0f) / (maxHealth * 1.0f) * 100.0f);
        }
    }
}
