/*
 * Moves a fighter through a CharacterController along its own forward axis. PlayerCombat keeps
 * that axis turned toward the opponent, so a positive m_MoveSpeed approaches and a negative one
 * backs off. Each unpaused frame applies gravity and moves. Then, while play can continue, it
 * checks for a level edge behind the fighter and adjusts speed to keep two idle fighters between
 * 1.1 and 1.6 units apart. The collision flags returned by one Move are what IsGrounded reads on
 * the next frame.
 */
namespace Privador
{
    using static GameConsts.Enums;
    using System;
    using System.Collections;
    using UnityEngine;

    public class PlayerController : MonoBehaviour
    {
        public LayerMask layerMask;
        /// <summary>
        /// Units per second along forward; PlayerCombat.MoveTo also sets it to 0 directly.
        /// </summary>
        public float m_MoveSpeed = 0.0f;

        /// <summary>
        /// Downward acceleration in units per second squared; after 0.5 s of falling the vertical
        /// speed is -20.
        /// </summary>
        const float Gravity = 40f;

        CollisionFlags _collisionFlags;
        float _verticalSpeed = 0.0f;
        Vector3 _moveDirection = Vector3.zero;
        Vector3 _basePos = Vector3.zero;
        Player _player;
        bool _isCharMoving = false;

        /// <summary>
        /// Band used for idle spacing: below min is too close, above max is too far, and both
        /// bounds themselves count as safe.
        /// </summary>
        [Serializable]
        public class PlayerDistance
        {
            public float minDisatance = 1.1f;
            public float maxDistance = 1.6f;

            public bool IsCloser(float currentDistance)
            {
                return (currentDistance < minDisatance);
            }

            public bool IsFar(float currentDistance)
            {
                return (currentDistance > maxDistance);
            }

            public bool IsInSafeZone(float distance)
            {
                return (!IsCloser(distance) && !IsFar(distance));
            }
        }
        PlayerDistance pDistance = new PlayerDistance();

        public bool IsNearEdges { get; set; }

        void Start()
        {
            _moveDirection = transform.forward;
            _basePos = transform.position;
            _player = GetComponent<Player>();
        }

        /// <summary>
        /// Gravity and movement run before the CanContinuePlay check, so fighters still fall and
        /// keep moving at their current speed when play stops; only pausing freezes them.
        /// </summary>
        void Update()
        {
            if (SingleTon<GameManager>.Instance.gameState == GameManager.GameState.Paused)
            {
                return;
            }

            ApplyGravity();
            MoveCharacter();

            if (SingleTon<LevelManager>.Instance.CanContinuePlay == false)
            {
                return;
            }

            CheckForLevelEdges();
            UpdateDisBetweenPlayers();
        }

        private void MoveCharacter()
        {
            _moveDirection = transform.forward;
            Vector3 movement = _moveDirection * m_MoveSpeed +
                                          new Vector3(0.0f, _verticalSpeed, 0.0f);

            movement *= Time.deltaTime;

            CharacterController controller = GetComponent<CharacterController>();
            _collisionFlags = controller.Move(movement);
        }

        /// <summary>
        /// Adjusts speed only while both fighters are idle, neither is in a MoveTo slide, and the
        /// opponent is within 10 degrees of forward; otherwise speed decays. Outside the band speed
        /// changes by 2 per second: at 2.0 units apart it rises about 0.033 per 60 fps frame until
        /// the band is reached, then decays.
        /// </summary>
        private void UpdateDisBetweenPlayers()
        {
            if (CanMove())
            {
                float currDis = Vector3.Distance(transform.position, _player.Combat.target.position);
                float forwardAngleMore = Vector3.Angle(transform.forward, (_player.Combat.target.position - transform.position));

                if (forwardAngleMore < 10.0f)
                {
                    if (pDistance.IsInSafeZone(currDis))
                    {
                        MakeMoveSpeedZeroOverTime();
                    }
                    else if (pDistance.IsCloser(currDis))
                    {
                        m_MoveSpeed -= Time.deltaTime * 2.0f;
                    }

                    else if (pDistance.IsFar(currDis))
                    {
                        m_MoveSpeed += Time.deltaTime * 2.0f;
                    }

                }
                else
                {
                    MakeMoveSpeedZeroOverTime();
                }

                _player.AnimController.SetMoveSpeed(m_MoveSpeed);
            }
            // Once this fighter leaves Idle, any leftover speed keeps draining, so it does not
            // keep sliding through an attack or a block.
            if (_player.CurrentPlayerState != GameConsts.Enums.PlayerStates.Idle && m_MoveSpeed != 0.0f)
            {
                MakeMoveSpeedZeroOverTime();
            }
        }

        bool CanMove()
        {
            return (_player.CurrentPlayerState == GameConsts.Enums.PlayerStates.Idle &&
                    _player.Combat.target.GetComponent<Player>().CurrentPlayerState == GameConsts.Enums.PlayerStates.Idle &&
                    !_player.Combat.MovementInProgress &&
                    !_player.Combat.target.GetComponent<Player>().Combat.MovementInProgress);
        }

        /// <summary>
        /// Moves speed toward 0 at 1 unit per second and snaps it to 0 inside plus or minus 0.05,
        /// so a speed of 0.5 reaches zero after about 0.45 s.
        /// </summary>
        void MakeMoveSpeedZeroOverTime()
        {
            if (Mathf.Abs(m_MoveSpeed) < 0.05f)
            {
                m_MoveSpeed = 0.0f;
            }
            else
            {
                if (m_MoveSpeed > 0.0f)
                {
                    m_MoveSpeed -= Time.deltaTime;
                }

                else if (m_MoveSpeed < 0.0f)
                {
                    m_MoveSpeed += Time.deltaTime;
                }
            }


        }

        /// <summary>
        /// Casts 2 units backwards from one unit above the fighter against mask 256. A hit sets
        /// IsNearEdges and starts LerpPosTo unless one is already running; no hit clears the flag.
        /// </summary>
        private void CheckForLevelEdges()
        {
            RaycastHit hit;
            if (Physics.Raycast(transform.position + transform.up, -transform.forward, out hit, 2.0f, 256))
            {
                if (hit.collider != null)
                {
                    IsNearEdges = true;
                    if (!_isCharMoving)
                    {
                        StartCoroutine(LerpPosTo(transform.position + transform.forward + transform.right * 2.0f, 2.0f));
                    }
                }
            }
            else
            {
                IsNearEdges = false;
            }
        }

        private void ApplyGravity()
        {
            if (IsGrounded())
            {
                _verticalSpeed = 0.0f;
            }
            else
            {
                _verticalSpeed -= Gravity * Time.deltaTime;
            }
        }

        /// <summary>
        /// Reads the flags from the last Move call, so the result lags one frame behind.
        /// </summary>
        public bool IsGrounded()
        {
            return ((_collisionFlags & CollisionFlags.Below) != 0);
        }

        public void ResetPos()
        {
            transform.position = _basePos;
        }

        /// <summary>
        /// Plays a one-second step through the animator; _isCharMoving stops CheckForLevelEdges
        /// from starting another during that second.
        /// </summary>
        IEnumerator LerpPosTo(Vector3 toPos,
                              float time)
        {
            float t = 0.0f;
            float rate = (1.0f / (time));

            _isCharMoving = true;
            _player.AnimController.TakeStep(true, 1.0f);
            yield return new WaitForSeconds(1.0f);
            _player.AnimController.TakeStep(false, 1.0f);
            _isCharMoving = false;
        }
    }
}
