/*
 * Defines the fighter's state machine states, each an FSMState subclass that stores its Player and
 * sets stateID to the matching PlayerStates enum value. The machine calls DoBeforeEntering on
 * entry, UpdateState each tick, ProcessInput with player input and DoBeforeLeaving on exit, and a
 * state moves on by calling Player.ChangeState. Idle turns attack input into
 * PlayerCombat.StartAttacking and block input into Block. Block follows the opponent's current
 * attack through its PlayerCombat, and the special and finisher states drive animator flags and
 * timers. Several states have empty hooks, so they are left only when ChangeState is called from
 * outside the state.
 */
using static Privador.GameConsts.Enums;
using UnityEngine;

namespace Privador
{
    /// <summary>
    /// Container for the state classes; it has no members of its own.
    /// </summary>
    public class PlayerStates
    {
        public class Intro : FSMState
        {
            Player _player;
            public Intro(Player player)
            {
                _player = player;
                stateID = (uint)GameConsts.Enums.PlayerStates.Intro;
            }
            public override void DoBeforeEntering()
            {
                _player.AnimController.SetIntroAnimation(true);
                _player.AnimController.animatorSpeed = 1;
            }
            public override void UpdateState()
            {
                return;
            }

            public override void DoBeforeLeaving()
            {
                _player.AnimController.SetIntroAnimation(false);
                // Setting LevelIntroDone here lets PlayerCombat.Update start turning the fighter
                // and running attack windows.
                SingleTon<LevelManager>.Instance.LevelIntroDone = true;
            }
        }

        public class Idle : FSMState
        {
            Player _player;
            public Idle(Player player)
            {
                _player = player;
                stateID = (uint)GameConsts.Enums.PlayerStates.Idle;
            }
            /// <summary>
            /// Clears an AIController's combat actions whenever this fighter returns to idle;
            /// fighters without that component skip this.
            /// </summary>
            public override void DoBeforeEntering()
            {
                AIController aiController = _player.GetComponent<AIController>();
                if (aiController)
                {
                    aiController.ResetCombatActions();
                }
            }
            public override void UpdateState()
            {
                return;
            }

            /// <summary>
            /// Input is dropped while the level cannot continue. A light attack starts at index 1
            /// and a heavy one at index 4. StartAttacking itself switches to the attack state and
            /// returns early if an attack animation is already playing.
            /// </summary>
            public override void ProcessInput(PlayerInputData data)
            {
                //sanity check
                if(SingleTon<LevelManager>.Instance.CanContinuePlay == false)
                {
                    return;
                }

                switch (data)
                {
                    case PlayerInputData.LightAttack:
                        {
                            _player.Combat.StartAttacking(1);
                        }
                        break;
                    case PlayerInputData.HeavyAttack:
                        {
                            _player.Combat.StartAttacking(4);
                        }
                        break;
                    case PlayerInputData.Block:
                        {
                            _player.ChangeState(GameConsts.Enums.PlayerStates.Block);
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// Has only its id and an empty UpdateState; no hook does anything.
        /// </summary>
        public class Walk : FSMState
        {
            Player _player;
            public Walk(Player player)
            {
                _player = player;
                stateID = (uint)GameConsts.Enums.PlayerStates.Walk;
            }
            public override void UpdateState()
            {
            }
        }

        /// <summary>
        /// Registered under the Atatck id that StartAttacking switches to. It only forwards input
        /// to the AttackState set on PlayerCombat.ActiveStateBehaviour, and drops input when none
        /// is set.
        /// </summary>
        public class Combat : FSMState
        {
            Player _player;
            public Combat(Player player)
            {
                _player = player;
                stateID = (uint)GameConsts.Enums.PlayerStates.Atatck;
            }

            public override void DoBeforeEntering()
            {
            }

            public override void UpdateState()
            {
                return;
            }

            public override void ProcessInput(PlayerInputData data)
            {
                AttackState activeState = _player.Combat.ActiveStateBehaviour;

                if(activeState != null)
                {
                    activeState.SetInput(data);
                }
            }

            public override void DoBeforeLeaving()
            {
            }
        }

        public class Block : FSMState
        {
            Player _player;

            /// <summary>
            /// The opponent's combat component, cached on entry and asked each tick which attack it
            /// is playing.
            /// </summary>
            PlayerCombat _targetPlayerCombat;

            /// <summary>
            /// _blockDir and _targetHitPart hold the last direction and part sent to the animator;
            /// _timer is read only by ResetVals.
            /// </summary>
            float _blockDir = 0.0f;
            float _targetHitPart = 0.0f;
            float _timer = 0.0f;

            public Block(Player player)
            {
                _player = player;
                stateID = (uint)GameConsts.Enums.PlayerStates.Block;
            }

            /// <summary>
            /// Turns on the block animation and sends the opponent's current hit part and
            /// direction, which may still be the no-attack values -1 and -10.
            /// </summary>
            public override void DoBeforeEntering()
            {
                _player.AnimController.SetBlock(true);
                _targetPlayerCombat = _player.Combat.target.GetComponent<Player>().Combat;
                _blockDir = GetBlockDir();
                _player.AnimController.SetBlockVal(GetHitPart(), _blockDir);
            }
            /// <summary>
            /// A direction of -10 or a part of -1 means the opponent has no active attack, and
            /// these never count as a change, so a gap between attacks does not fire the trigger. A
            /// real new direction or area fires the block trigger once and stores the new values.
            /// The stored values are resent to the animator every tick.
            /// </summary>
            public override void UpdateState()
            {
                float newDir = GetBlockDir();
                float newPart = GetHitPart();
                if ((newDir != -10.0f && newDir != _blockDir) ||
                   (newPart != -1.0f && newPart != _targetHitPart))
                {
                    _player.AnimController.SetBlockTrigger();
                    _blockDir = newDir;
                    _targetHitPart = newPart;
                    _timer = 0.0f;
                }

                _player.AnimController.SetBlockVal(_targetHitPart, _blockDir);
            }

            float GetHitPart()
            {
                HitArea hitArea = _targetPlayerCombat.GetCurrentAttackHitArea();
                if (hitArea == HitArea.Max)
                {
                    return -1.0f;
                }

                return (int)hitArea;
            }

            /// <summary>
            /// FromRight maps to -1, FromLeft to 1 and Center to 0; Max, meaning no active attack,
            /// gives -10. Any other value keeps 0.
            /// </summary>
            float GetBlockDir()
            {
                float dir = 0.0f;

                switch (_targetPlayerCombat.CurrentAttackHitDirection())
                {
                    case HitDirection.Center:
                        dir = 0.0f;
                        break;
                    case HitDirection.FromRight:
                        dir = -1.0f;
                        break;
                    case HitDirection.FromLeft:
                        dir = 1.0f;
                        break;
                    case HitDirection.Max:
                        dir = -10.0f;
                        break;
                }

                return dir;
            }

            /// <summary>
            /// Adds frame time and, once past one second, overwrites the stored direction and part
            /// and restarts the timer.
            /// </summary>
            void ResetVals()
            {
                _timer += Time.deltaTime;
                if (_timer > 1.0f)
                {
                    _blockDir = -1.0f;
                    _targetHitPart = -10.0f;
                    _timer = 0.0f;
                }
            }

            /// <summary>
            /// Only BlockCancelled is handled. Leaving for Idle runs DoBeforeLeaving, which ends
            /// the block animation.
            /// </summary>
            public override void ProcessInput(PlayerInputData data)
            {
                switch (data)
                {
                    case PlayerInputData.BlockCancelled:
                        {
                            _player.ChangeState(GameConsts.Enums.PlayerStates.Idle);
                        }
                        break;
                }
            }

            public override void DoBeforeLeaving()
            {
                _player.AnimController.SetBlock(false);
            }
        }

        public class SpecialMove : FSMState
        {
            Player _player;
            public SpecialMove(Player player)
            {
                _player = player;
                stateID = (uint)GameConsts.Enums.PlayerStates.SpecialMove;
            }

            /// <summary>
            /// Clears the special move flag on this fighter's animator and counts the move with
            /// FightManager. When a crowd controller exists, it calls BoostCrowdVol with 1 and a
            /// random value from 5 to 8.
            /// </summary>
            public override void DoBeforeEntering()
            {
                _player.AnimController.SetSpecialMove(false);
                SingleTon<FightManager>.Instance.IncrementSpecialMoveCounter();
                if (CrowdVolumeController.Instance != null)
                {
                    CrowdVolumeController.Instance.BoostCrowdVol(1f, Random.Range(5f, 8f));
                }   
            }
            /// <summary>
            /// Returns to Idle on the first tick in which the animator reports the special move
            /// flag as false.
            /// </summary>
            public override void UpdateState()
            {
                if (!_player.AnimController.GetSpecialMove())
                {
                    _player.ChangeState(GameConsts.Enums.PlayerStates.Idle);
                }
            }

            /// <summary>
            /// Only Player1 earns special XP on leaving, multiplied by xpMultiplier while DoubleXP
            /// is on.
            /// </summary>
            public override void DoBeforeLeaving()
            {
                if(_player.playerType == PlayerType.Player1)
                {
                    int xpMultiplier = (SingleTon<GameManager>.Instance.IsPowerUpEnabled(PowerupFlags.DoubleXP)) ? GameConsts.Consts.xpMultiplier : 1;
                    SingleTon<PlayerXPSystem>.Instance.AddSpecialXP(GameConsts.Consts.specialXP * xpMultiplier);
                }
            }
            public override void ProcessInput(PlayerInputData data)
            {
            }
        }

        public class SpecialMoveReceive : FSMState
        {
            Player _player;
            float _timer = 0.0f;
            bool _isDamaged = false;
            Vector3 _offset = Vector3.zero;
            Vector3 _toPos = Vector3.zero;
            public SpecialMoveReceive(Player player)
            {
                _player = player;
                stateID = (uint)GameConsts.Enums.PlayerStates.SpecialMoveReceive;
            }

            /// <summary>
            /// Sets the special move flag on the receiving fighter's animator and restarts the
            /// timer, so each entry gets its own 3 second window.
            /// </summary>
            public override void DoBeforeEntering()
            {
                _player.AnimController.SetSpecialMove(true);
                _timer = 0.0f;
                _isDamaged = false;
            }
            public override void UpdateState()
            {
                _timer += Time.deltaTime;

                // This fighter's HUD special meter is reset every tick, unless it is Player1 with
                // the SpecialAttack power-up on.
                if (!SingleTon<GameManager>.Instance.IsPowerUpEnabled(PowerupFlags.SpecialAttack) 
                    || _player.playerType != PlayerType.Player1)
                {
                    HUD.Instance.ResetSpecialMove(_player.playerType);
                }

                // Leaves for Idle after 3 s, about 180 ticks at 60 frames per second.
                if (_timer > 3.0f)
                {
                    _player.ChangeState(GameConsts.Enums.PlayerStates.Idle);
                }
            }

            public override void DoBeforeLeaving()
            {
            }

            public override void ProcessInput(PlayerInputData data)
            {
            }
        }

        /// <summary>
        /// Holding state with empty hooks: it ignores input and stays until another component
        /// changes the state.
        /// </summary>
        public class SpecialMoveWaitState : FSMState
        {
            Player _player;
            public SpecialMoveWaitState(Player player)
            {
                _player = player;
                stateID = (uint)GameConsts.Enums.PlayerStates.SpecialMoveWait;
            }

            public override void DoBeforeEntering()
            {
            }
            public override void UpdateState()
            {
            }

            public override void DoBeforeLeaving()
            {
            }
            public override void ProcessInput(PlayerInputData data)
            {
            }
        }

        public class FinisherMove : FSMState
        {
            Player _player;
            float _tsStarted;
            public FinisherMove(Player player)
            {
                _player = player;
                stateID = (uint)GameConsts.Enums.PlayerStates.FinisherMove;
            }

            /// <summary>
            /// Turns on the finisher animation and clears _tsStarted. UpdateState is empty, so only
            /// an outside ChangeState ends this state.
            /// </summary>
            public override void DoBeforeEntering()
            {
                _player.AnimController.SetFinisherMove(true);
                _tsStarted = 0.0f;
            }
            public override void UpdateState()
            {
            }

            public override void DoBeforeLeaving()
            {
            }

            public override void ProcessInput(PlayerInputData data)
            {
            }
        }

        public class FinisherMoveReceive : FSMState
        {
            Player _player;
            float _timer = 0.0f;
            bool _isDamaged = false;
            Vector3 _offset = Vector3.zero;
            Vector3 _toPos = Vector3.zero;
            public FinisherMoveReceive(Player player)
            {
                _player = player;
                stateID = (uint)GameConsts.Enums.PlayerStates.FinisherMoveReceive;
            }

            /// <summary>
            /// Sets the same finisher animator flag on the receiving fighter; unlike
            /// SpecialMoveReceive, it has no timer that returns to Idle.
            /// </summary>
            public override void DoBeforeEntering()
            {
                _player.AnimController.SetFinisherMove(true);
            }
            public override void UpdateState()
            {
            }

            public override void DoBeforeLeaving()
            {
            }

            public override void ProcessInput(PlayerInputData data)
            {
            }
        }
    }
}
