/*
 * Drives one fighter's attack side. Each frame it turns the fighter toward the opponent and opens
 * and closes hit colliders inside each attack animation. Before an attack it spaces the two
 * fighters, and it reports the damage, hit area and direction of whichever attack is playing. Each
 * CombatAnimState entry ties an animator state name to data that Start loads from
 * CombatAnimDataFetcher for the chosen anim set, so Awake must cache the Player before Start runs.
 * Start also gathers the attack triggers, so collider toggling only works after it. StartAttacking
 * is the path from input: it records the attack index, snaps the spacing and switches the player
 * into its attack state. The opponent's Block state reads the query methods, which find the active
 * entry by asking the animator which state is playing.
 */
using UnityEngine;

namespace Privador
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using static GameConsts.Enums;

    public class PlayerCombat : MonoBehaviour
    {
        /// <summary>
        /// One attack entry. Its name must match an animator state, because lookups use
        /// Animator.StringToHash of this string and the animator's IsInState check. Init overwrites
        /// the other public fields, so values set in the inspector only last until Start.
        /// </summary>
        [Serializable]
        public class CombatAnimState
        {
            public string name;
            /// <summary>
            /// Gap in world units that SnapToTarget tries to leave between the fighters for this
            /// attack; 0 means no snapping.
            /// </summary>
            public float  distanceRequired;
            /// <summary>
            /// Normalized animation times, 0 at the start and 1 at the end of one loop, bounding
            /// the window in which this attack's triggers are switched on.
            /// </summary>
            [Range(0, 1)]
            public float enableCollidersAt;
            [Range(0, 1)]
            public float disableCollidersAt;

            /// <summary>
            /// Set by SetAnimatorAndCombatClasses. Update does nothing while either is null, but
            /// Init and IsActiveState assume both are set.
            /// </summary>
            PlayerAnimController _animController;
            PlayerCombat         _playerCombat;

            /// <summary>
            /// Body parts whose PlayerAttackTrigger objects this attack switches. HitArea.Max and
            /// HitDirection.Max mean none, and the opponent's Block state treats them as no active
            /// attack.
            /// </summary>
            public List<PlayerAttackParts> attackTriggers = new List<PlayerAttackParts>();
            public HitArea                 targetHitArea  = HitArea.Max;
            public HitDirection            hitDireection  = GameConsts.Enums.HitDirection.Max;

            public int NameToHash()
            {
                return Animator.StringToHash(name);
            }

            public void SetAnimatorAndCombatClasses(PlayerAnimController animController, PlayerCombat playerCombat)
            {
                _animController = animController;
                _playerCombat = playerCombat;
            }

            /// <summary>
            /// Loads this attack's data by anim set and attack type. The collider window is
            /// centered on colliderCheckAt with 0.05 on either side, so a check point of 0.4 gives
            /// enable at 0.35 and disable at 0.45. It reads _playerCombat.animSet, so Start sets
            /// the combat reference and replaces a Max anim set before calling this.
            /// </summary>
            public void Init()
            {
                CombatAnimDataFetcher.AttackAnimData animData =
                SingleTon<CombatAnimDataFetcher>.Instance.GetAttackAnimData((int)_playerCombat.animSet, GetAttackType(name));
                distanceRequired = animData.dist;
                enableCollidersAt = animData.colliderCheckAt - 0.05f;
                disableCollidersAt = animData.colliderCheckAt + 0.05f;
                attackTriggers = animData.attackTriggers;
                targetHitArea = animData.targetHitArea;
                hitDireection = animData.hitDirection;
            }

            public HitDirection HitDirection()
            {
                return hitDireection;
            }

            public bool IsActiveState()
            {
                return _animController.IsInState(name);
            }

            /// <summary>
            /// Called every frame from CombatAnimStateUpdate. Outside its own animator state this
            /// entry leaves colliders untouched, so they stay as last set until another entry or
            /// DisableAllAttackColliders changes them.
            /// </summary>
            public void Update()
            {
                if (_animController == null)
                {
                    return;
                }
                if (_playerCombat == null)
                {
                    return;
                }

                // The later threshold is tested first. Any time past disableCollidersAt is also
                // past enableCollidersAt, so in the other order the triggers would be switched
                // back on for the rest of the clip. With a 0.35 to 0.45 window, time 0.40 enables
                // and time 0.50 disables.
                if (_animController.IsInState(name) && _animController.GetNormalizedTime() > disableCollidersAt)
                {
                    _playerCombat.EnableDisableColliders(attackTriggers, false);
                }
                else if (_animController.IsInState(name) && _animController.GetNormalizedTime() > enableCollidersAt)
                {
                    _playerCombat.EnableDisableColliders(attackTriggers, true);
                }
            }

            /// <summary>
            /// Maps a state name to an attack type by substring, testing in the order shown. The
            /// first match wins, and a name containing none of the six falls back to LA1.
            /// </summary>
            AttackType GetAttackType(string attackName)
            {
                AttackType attackType = AttackType.LA1;

                if (attackName.Contains("LightAttack1"))
                {
                    attackType = AttackType.LA1;
                }
                else if (attackName.Contains("LightAttack2"))
                {
                    attackType = AttackType.LA2;
                }
                else if (attackName.Contains("LightAttack3"))
                {
                    attackType = AttackType.LA3;
                }
                else if (attackName.Contains("HeavyAttack1"))
                {
                    attackType = AttackType.HA1;
                }
                else if (attackName.Contains("HeavyAttack2"))
                {
                    attackType = AttackType.HA2;
                }
                else if (attackName.Contains("HeavyAttack3"))
                {
                    attackType = AttackType.HA3;
                }

                return attackType;
            }
        }

        /// <summary>
        /// Last index passed to StartAttacking and forwarded to the animator; Idle passes 1 for a
        /// light attack and 4 for a heavy one.
        /// </summary>
        public int                       attackIndex;
        /// <summary>
        /// Radius of the debug circle drawn each frame in Update; this class reads it only for that
        /// drawing.
        /// </summary>
        public float                     combatRange = 5.0f;

        [Header("Make sure you provide the name as same as state name in animator...")]
        public List<CombatAnimState>     combatStates = new List<CombatAnimState>();
        /// <summary>
        /// The opposing fighter's transform. It is filled by GetTarget whenever LookAtTarget,
        /// SnapToTarget or HardSnapToTarget finds it null.
        /// </summary>
        public Transform                 target;
        /// <summary>
        /// Chosen in Start from the animator controller; it selects which data set each entry's
        /// Init reads.
        /// </summary>
        public PlayerCombatAnimSets      animSet;

        /// <summary>
        /// Attack behaviour assigned through ActiveStateBehaviour; the Combat state forwards input
        /// to it when it is not null.
        /// </summary>
        AttackState           _activeStateBehaviour;
        Player                _player;
        List<PlayerAttackTrigger> _playerAttackTriggers;

        /// <summary>
        /// True while a MoveTo coroutine is moving this fighter. SnapToTarget checks it so moves
        /// don't stack, and PlayerController.CanMove checks it so idle spacing waits.
        /// </summary>
        [SerializeField]
        bool        _movementInProgress;

        /// <summary>
        /// Spacing set by the last SnapToTarget or HardSnapToTarget call; the opponent's
        /// SnapToTarget compares its own value against this one.
        /// </summary>
        [SerializeField]
        float       requiredDistance;

        public bool MovementInProgress
        {
            get
            {
                return _movementInProgress;
            }
        }

        public float RequiredDistance
        {
            get
            {
                return requiredDistance;
            }
            set
            {
                requiredDistance = value;
            }
        }

        public AttackState ActiveStateBehaviour
        {
            get
            {
                return _activeStateBehaviour;
            }
            set
            {
                _activeStateBehaviour = value;
            }
        }

        void Awake()
        {
            _player = GetComponent<Player>();
        }

        /// <summary>
        /// Runs after Awake, so _player is cached. The Max fallback sits inside the loop, before
        /// the first Init, because Init reads animSet; with an empty combatStates list the fallback
        /// is never reached. Triggers are collected including inactive children, so ones that start
        /// disabled are still found.
        /// </summary>
        void Start()
        {
            animSet = _player.AnimController.GetAnimSet();
            foreach (CombatAnimState state in combatStates)
            {
                state.SetAnimatorAndCombatClasses(_player.AnimController, this);
                if (animSet == PlayerCombatAnimSets.Max)
                {
                    Debug.LogError("Anim set is set to MAX hence making it to default Set_01");
                    animSet = PlayerCombatAnimSets.Set_1;
                }

                state.Init();
            }

            _playerAttackTriggers = new List<PlayerAttackTrigger>(GetComponentsInChildren<PlayerAttackTrigger>(true));
        }

        /// <summary>
        /// Picks the other player's transform from GameManager: Player1 targets Player2, and any
        /// other player type targets Player1.
        /// </summary>
        void GetTarget()
        {
            target = _player.playerType == PlayerType.Player1 ?
                                               SingleTon<GameManager>.Instance.GetPlayer(PlayerType.Player2).transform :
                                               SingleTon<GameManager>.Instance.GetPlayer(PlayerType.Player1).transform;
        }

        /// <summary>
        /// Does nothing while paused, after the game ends, or before the level intro is done; the
        /// Intro state sets LevelIntroDone when it is left.
        /// </summary>
        void Update()
        {
            if (SingleTon<GameManager>.Instance.gameState == GameManager.GameState.Paused ||
                SingleTon<GameManager>.Instance.gameState == GameManager.GameState.EndGame)
            {
                return;
            }

            if (SingleTon<LevelManager>.Instance.LevelIntroDone == false)
            {
                return;
            }

            DebugDraw.DrawCircle(transform.position, combatRange, transform.up, 20, Color.red);

            LookAtTarget();
            CombatAnimStateUpdate();
        }

        /// <summary>
        /// Rotation eases toward the target: each frame covers Time.deltaTime * 5 of the remaining
        /// angle, about 8% at 60 frames per second. A frame that has to fetch the target skips
        /// rotating.
        /// </summary>
        void LookAtTarget()
        {
            if (!target)
            {
                GetTarget();
                return;
            }
            Quaternion targetRotation = Quaternion.LookRotation(target.position - transform.position);
            transform.rotation = Quaternion.Slerp(transform.rotation,
                                                  targetRotation,
                                                  Time.deltaTime * 5.0f);
        }

        void CombatAnimStateUpdate()
        {
            foreach (CombatAnimState state in combatStates)
            {
                state.Update();
            }
        }

        /// <summary>
        /// Returns the first entry, in list order, whose state the animator is in, or null if there
        /// is none.
        /// </summary>
        CombatAnimState GetCurrentActiveState()
        {
            foreach (CombatAnimState state in combatStates)
            {
                if (state.IsActiveState())
                {
                    return state;
                }
            }
            return null;
        }

        /// <summary>
        /// Coroutine that slides moveTarget to pos while this instance is marked busy. Both
        /// fighters' move speeds are zeroed first so PlayerController's idle spacing does not push
        /// against the slide. t grows by 5 per second, so the slide lasts about 0.2 s. Each step
        /// lerps from the current position rather than the start, so the motion eases out and lands
        /// on pos once t reaches 1.
        /// </summary>
        IEnumerator MoveTo(Vector3 pos,
                           Transform moveTarget,
                           float requiredDis)
        {
            _movementInProgress = true;
            float t = 0.0f;
            PlayerCombat targetPlayerCombat = moveTarget.GetComponent<Player>().Combat;
            float rate = 5.0f;

            target.GetComponent<Player>().Controller.m_MoveSpeed = 0.0f;
            target.GetComponent<Player>().AnimController.SetMoveSpeed(0.0f);
            _player.Controller.m_MoveSpeed = 0.0f;
            _player.AnimController.SetMoveSpeed(0.0f);

            while (t < 1.0f)
            {
                // When the gap already equals the required distance, t is forced to 1, so the pass
                // after this yield is the last one; there Lerp clamps t and the position lands on
                // pos.
                if (Mathf.Approximately( GetDistanceToTarget(target), requiredDis))
                {
                    t = 1.0f;
                    yield return null;
                }

                t += Time.deltaTime * rate;
                moveTarget.position = Vector3.Lerp(moveTarget.position, pos, t);
                yield return null;
            }
            _movementInProgress = false;
        }

        /// <summary>
        /// Spaces the two fighters to the distance an attack needs by starting a MoveTo coroutine
        /// on whichever of them must move. The distance comes from animStateHash if it is non-zero,
        /// otherwise from the animator's current state when distRequired is null, otherwise from
        /// distRequired itself. A distance of 0 or less, which GetAttackDistance also returns for
        /// an unknown state, leaves both fighters in place. A missing target is fetched and the
        /// call ends without moving anyone.
        /// </summary>
        public void SnapToTarget(int animStateHash = 0,
                                 float? distRequired = null)
        {
            if (target == null)
            {
                GetTarget();
                return;
            }

            //player 1 will call this with 0 as parameter
            if (animStateHash != 0)
            {
                requiredDistance = GetAttackDistance(animStateHash);
            }
            //player2 will call this with dist as parameter
            else if (distRequired == null)
            {
                requiredDistance = GetAttackDistance();
            }
            else
            {
                requiredDistance = distRequired.Value;
            }

            if (requiredDistance <= 0.0f)
            {
                return;
            }

            float distToTarget = GetDistanceToTarget(target);
            PlayerCombat targetPlayerCombat = target.GetComponent<Player>().Combat;
            PlayerAnimController tragetAnimController = target.GetComponent<Player>().AnimController;

            //if the target is ahead of player and is in pursuit move player to that position
            if (distToTarget > requiredDistance &&
                targetPlayerCombat.RequiredDistance <= requiredDistance)
            {
                // Example: this fighter at the origin, target at (0,0,4), required 1.5. dir is
                // (0,0,1) and newPos is (0,0,2.5), so this fighter closes in. This branch also
                // needs the target's own RequiredDistance to be no larger than this one's.
                Vector3 startPos = transform.position;
                Vector3 endPos = target.position;
                Vector3 dir = (endPos - startPos).normalized;
                Vector3 newPos = (endPos) - (dir * requiredDistance);

                if (_movementInProgress == false)
                {
                    StartCoroutine(MoveTo(newPos, transform, requiredDistance));
                }
            }
            //if the player is ahead of target and is in pursuit move target to that position
            else if (distToTarget < requiredDistance)
            {
                // Too close: the target is pushed out along the same line to sit requiredDistance
                // from this fighter, so with a gap of 1 and 1.5 required it ends 1.5 away. The
                // coroutine is the target's MoveTo and marks the target busy, but it runs on this
                // component. An exact match of distances takes neither branch.
                Vector3 startPos = transform.position;
                Vector3 endPos = target.position;
                Vector3 dir = (endPos - startPos).normalized;
                Vector3 targetNewPos = (transform.position) + (dir * requiredDistance);

                if (targetPlayerCombat._movementInProgress == false)
                {
                    StartCoroutine(targetPlayerCombat.MoveTo(targetNewPos, targetPlayerCombat.transform, requiredDistance));
                }
            }
        }

        /// <summary>
        /// Same geometry as SnapToTarget with a given distance, but positions are set in this
        /// frame. There is no coroutine, no check of the opponent's RequiredDistance and no busy
        /// flag.
        /// </summary>
        public void HardSnapToTarget(float distRequired)
        {
            if (target == null)
            {
                GetTarget();
                return;
            }

            requiredDistance = distRequired;

            if (requiredDistance <= 0.0f)
            {
                return;
            }

            float distToTarget = GetDistanceToTarget(target);
            PlayerCombat targetPlayerCombat = target.GetComponent<Player>().Combat;
            PlayerAnimController tragetAnimController = target.GetComponent<Player>().AnimController;

            //if the target is ahead of player and is in pursuit move player to that position
            if (distToTarget > requiredDistance)
            {
                Vector3 startPos = transform.position;
                Vector3 endPos = target.position;
                Vector3 dir = (endPos - startPos).normalized;
                Vector3 newPos = (endPos) - (dir * requiredDistance);

                transform.position = newPos;

            }
            //if the player is ahead of target and is in pursuit move target to that position
            else if (distToTarget < requiredDistance)
            {
                Vector3 startPos = transform.position;
                Vector3 endPos = target.position;
                Vector3 dir = (endPos - startPos).normalized;
                Vector3 targetNewPos = (transform.position) + (dir * requiredDistance);

                targetPlayerCombat.transform.position = targetNewPos;
            }
        }
        /// <summary>
        /// Finds distanceRequired by comparing the hash of each entry's name with the given hash,
        /// or with the animator's current state hash when 0 is passed. Returns 0 when no entry
        /// matches, which SnapToTarget treats as no movement.
        /// </summary>
        public float GetAttackDistance(int animStateHashID = 0)
        {
            int animHashID = 0;
            if (animStateHashID == 0)
            {
                animHashID = _player.AnimController.GetCurrentStateHash();
            }
            else
            {
                animHashID = animStateHashID;
            }

            foreach (CombatAnimState state in combatStates)
            {
                if (state.NameToHash() == animHashID)
                {
                    return state.distanceRequired;
                }
            }
            return 0.0f;
        }

        public float GetDistanceToTarget(Transform target)
        {
            return Vector3.Distance(transform.position, target.position);
        }

        /// <summary>
        /// Entry point for attack input. Any index other than 1 snaps with the HeavyAttack1
        /// distance, so only an entry whose name hashes equal to LightAttack1 or HeavyAttack1 gives
        /// a distance here. Snapping runs before the change to Atatck, while the fighter is still
        /// in its previous state.
        /// </summary>
        public void StartAttacking(int attackIDToStartWith)
        {
            if (_player.AnimController.IsPlayingAttackAnim())
            {
                Debug.Log("Already in attack animation so returning");
                return;
            }
            Debug.Log("Called StartAttacking Func");

            attackIndex = attackIDToStartWith;
            _player.AnimController.SetAttackIndex(attackIndex);
            SnapToTarget(attackIDToStartWith == 1 ? Animator.StringToHash("LightAttack1") : Animator.StringToHash("HeavyAttack1"));
            _player.ChangeState(GameConsts.Enums.PlayerStates.Atatck);
        }

        /// <summary>
        /// Read by the opponent's Block state; HitArea.Max means no attack entry is playing.
        /// </summary>
        public GameConsts.Enums.HitArea GetCurrentAttackHitArea()
        {
            foreach (CombatAnimState state in combatStates)
            {
                if(state.IsActiveState())
                {
                    return state.targetHitArea;
                }
            }
            return HitArea.Max;
        }

        public HitDirection CurrentAttackHitDirection()
        {
            foreach (CombatAnimState state in combatStates)
            {
                if (state.IsActiveState())
                {
                    return state.HitDirection();
                }
            }
            return GameConsts.Enums.HitDirection.Max;
        }

        /// <summary>
        /// Damage for the first active entry, picked from the player's properties by name
        /// substring. An active entry that matches no name gives 0, and no active entry gives 5.
        /// </summary>
        public int GetCurrentAttackDamage()
        {
            foreach (CombatAnimState state in combatStates)
            {
                if (state.IsActiveState())
                {
                    int damage = 0;
                    if (state.name.Contains("LightAttack1")) { damage = _player.properties.l1Damage; }
                    else if (state.name.Contains("LightAttack2")) { damage = _player.properties.l2Damage; }
                    else if (state.name.Contains("LightAttack3")) { damage = _player.properties.l3Damage; }
                    else if (state.name.Contains("HeavyAttack1")) { damage = _player.properties.h1Damage; }
                    else if (state.name.Contains("HeavyAttack2")) { damage = _player.properties.h2Damage; }
                    else if (state.name.Contains("HeavyAttack3")) { damage = _player.properties.h3Damage; }

                    #region POWERUP_DAMAGECHANGE
                    // && binds tighter than ?:, so the bonus applies only when DamageBooster is on
                    // and this is Player1. The bonus is truncated when added: 10 damage with a
                    // boost factor of 0.25 gives a bonus of 2.5 and a result of 12.
                    float powerUpDamage = SingleTon<GameManager>.Instance.IsPowerUpEnabled(PowerupFlags.DamageBooster) &&
                                          _player.playerType == PlayerType.Player1 ? (damage * GameConsts.Consts.damageBoostPercent) : 0.0f;
                    #endregion

                    return damage + (int)powerUpDamage;
                }
            }
            return 5;
        }

        /// <summary>
        /// Switches every collected trigger whose attackPart is in the list; a part listed twice is
        /// set twice to the same value. Relies on _playerAttackTriggers gathered in Start.
        /// </summary>
        public void EnableDisableColliders(List<PlayerAttackParts> colliders, bool val)
        {
            foreach (PlayerAttackParts partType in colliders)
            {
                foreach (PlayerAttackTrigger trigger in _playerAttackTriggers)
                {
                    if (trigger.attackPart == partType)
                    {
                        trigger.EnableAttackTrigger(val);
                    }
                }
            }
        }

        public void DisableAllAttackColliders()
        {
            foreach (CombatAnimState state in combatStates)
            {
                EnableDisableColliders(state.attackTriggers, false);
            }
        }

        /// <summary>
        /// Normalized time at which the matching entry switches its triggers on, found the same way
        /// as GetAttackDistance; returns -1 when no entry matches.
        /// </summary>
        public float ColliderEnabledTime(int animStateHash = 0)
        {
            if (animStateHash == 0)
            {
                animStateHash = _player.AnimController.GetCurrentStateHash();
            }

            foreach (CombatAnimState state in combatStates)
            {
                if(Animator.StringToHash(state.name) == animStateHash)
                {
                    return state.enableCollidersAt;
                }
            }

            return -1.0f;
        }
    }
}
