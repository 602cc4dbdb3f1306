/*
 * Defines camera states for an FSM, each built with the shared CameraManager and identified by its
 * Enums.CameraStates value. The intro states hand CameraManager.ChangeStateAfter the value .95,
 * their animator and the next state every frame, which chains LocationIntro, Player1Intro,
 * Player2Intro and then Fighting. Each intro's DoBeforeEntering enables its own "Camera" child and
 * sets the animator's "Start" bool. Its DoBeforeLeaving undoes these, so the enter/leave calls
 * must stay paired. Fighting frames both players from the side, and PlayerWon eases toward a fixed
 * winning shot.
 */
using UnityEngine;
using Privador;
using static Privador.GameConsts;

/// <summary>
/// Holds only nested state classes; each one stores its enum value as a uint stateID.
/// </summary>
public class CameraStateImpl
{
    /// <summary>
    /// Leaves the camera wherever it is and does nothing per frame.
    /// </summary>
    public class Idle : FSMState
    {       
        public Idle()
        {
            stateID = (uint)Enums.CameraStates.Idle;
        }

        public override void UpdateState()
        {
            //Do nothing    
        }
    }

    public class LocationIntro : FSMState
    {
        private CameraManager _camMgr;
        private Animator _animator;
        private Camera _introCam;
        private float _timer;
        /// <summary>
        /// Together with _timer, hides the player models once, 0.2 s after entry.
        /// </summary>
        private bool _isCharactersDisabled;

        public LocationIntro(CameraManager camMgr)
        {
            this._camMgr = camMgr;
            stateID = (uint)Enums.CameraStates.LocationIntro;
        }

        /// <summary>
        /// Turns off the main camera in favour of the intro object's child camera. With no
        /// locationIntroAnimObj, the main camera stays on and _animator is left unset.
        /// </summary>
        public override void DoBeforeEntering()
        {
            if(_camMgr.locationIntroAnimObj)
            {
                _camMgr.GetComponent<Camera>().enabled = false;
                GameObject intrCamGO = _camMgr.locationIntroAnimObj.transform.FindChildGameObject("Camera");
                if(intrCamGO)
                {
                    _introCam = intrCamGO.GetComponent<Camera>();
                    if (_introCam)
                        _introCam.enabled = true;
                }
            }
            // set animation trigger to start the location intro
            if(_camMgr.locationIntroAnimObj)
            {
                _animator = _camMgr.locationIntroAnimObj.GetComponent<Animator>();
                if(_animator)
                    _animator.SetBool("Start", true);
            }

            _isCharactersDisabled = false;
            _timer = 0f;
            // SetSkipToActive is passed as the fade's callback; it shows the HUD's tap-to-skip.
            CameraFade.StartAlphaFade(Color.black, true, 5.0f, 0f, SetSkipToActive);
        }

        private static void SetSkipToActive()
        {
            HUD.Instance.SetTapToSkipActive(true);
        }

        public override void UpdateState()
        {
            if (!_isCharactersDisabled)
            {
                _timer += Time.deltaTime;
                // The hide comes after more than 0.2 s of summed frame time, which is the 13th
                // frame at a steady 60 fps.
                if (_timer > .2f)
                {
                    EnablePlayers(false);
                    _isCharactersDisabled = true;
                }
            }
            // Called every frame, including the frames before the players are hidden.
            _camMgr.ChangeStateAfter(.95f, Enums.CameraStates.Player1Intro, _animator);
        }

        public override void DoBeforeLeaving()
        {
            // Shows the models and shadows again even if the timer never reached 0.2 s.
            EnablePlayers(true);
            if (_introCam)
                _introCam.enabled = false;
            if (_animator)
                _animator.SetBool("Start", false);
        }

        /// <summary>
        /// Shadows are looked up under the model's parent; a missing player or "Model" child is
        /// skipped.
        /// </summary>
        private void EnablePlayers(bool val)
        {
            GameObject p1 = GameManager.Instance.GetPlayerGO(Enums.PlayerType.Player1);
            GameObject p2 = GameManager.Instance.GetPlayerGO(Enums.PlayerType.Player2);
            GameObject p1PlayerModel = p1 ? p1.transform.FindChildGameObject("Model") : null;
            GameObject p1BlobShadow = p1PlayerModel ? p1PlayerModel.transform.parent.FindChildGameObject("BlobShadow") : null;
            GameObject p2PlayerModel = p2 ? p2.transform.FindChildGameObject("Model") : null;
            GameObject p2BlobShadow = p2PlayerModel ? p2PlayerModel.transform.parent.FindChildGameObject("BlobShadow") : null;
            if (p1PlayerModel)
                p1PlayerModel.SetActive(val);
            if (p2PlayerModel)
                p2PlayerModel.SetActive(val);
            if (p1BlobShadow)
                p1BlobShadow.SetActive(val);
            if (p2BlobShadow)
                p2BlobShadow.SetActive(val);
        }
    }

    public class Player1Intro : FSMState
    {
        private CameraManager _camMgr;
        private GameObject _player;
        private Animator _animator;
        private Camera _introCam;
        /// <summary>
        /// Holds the position saved on entry, which DoBeforeLeaving puts back.
        /// </summary>
        private Vector3 _playerBasePos = Vector3.zero;
        public Player1Intro(CameraManager camMgr)
        {
            this._camMgr = camMgr;
            stateID = (uint)Enums.CameraStates.Player1Intro;
        }

        public override void DoBeforeEntering()
        {
            if (_camMgr.player1IntroCamParant)
            {
                GameObject p1IntroCamGO = _camMgr.player1IntroCamParant.transform.FindChildGameObject("Camera");
                if (p1IntroCamGO)
                {
                    _introCam = p1IntroCamGO.GetComponent<Camera>();
                    if (_introCam)
                        _introCam.enabled = true;
                }
                _animator = _camMgr.player1IntroCamParant.GetComponent<Animator>();
                if (_animator)
                    _animator.SetBool("Start", true);
            }
            _player = GameManager.Instance.GetPlayerGO(Enums.PlayerType.Player1);
            // The player is moved only when both objects exist, and the same test guards the
            // restore on leaving.
            if (_player && _camMgr.player1IntroPosObj)
            {
                _playerBasePos = _player.transform.position;
                _player.transform.position = _camMgr.player1IntroPosObj.position;
                HUD.Instance.ShowPlayerProps(GameManager.Instance.player1);
                _player.GetComponent<Player>().AnimController.SetIntroAnimation(true);
            }
        }

        public override void UpdateState()
        {
            _camMgr.ChangeStateAfter(.95f, Enums.CameraStates.Player2Intro, _animator);
            // Turning the player to the intro camera needs both.
            if (!_introCam || !_player)
                return;
            // The x and z quaternion components, not Euler angles, are copied from the current
            // rotation into the look rotation before the Slerp.
            Quaternion rot = Quaternion.LookRotation(_introCam.transform.position - _player.transform.position);
            rot.x = _player.transform.rotation.x;
            rot.z = _player.transform.rotation.z;

            if(GameManager.Instance.GetCurrentScene() == GameConsts.Enums.Scenes.Dockyard)
            {
                // In the Dockyard the player drifts toward the world origin by deltaTime*0.1 of
                // the gap per frame, about 0.17% at 60 fps. The restore on leaving undoes this
                // drift.
                _player.transform.position = Vector3.Lerp(_player.transform.position, Vector3.zero, Time.deltaTime * .1f);
            }
            // With t = deltaTime*5 the player turns about 8% of the remaining angle per frame at
            // 60 fps, an easing rather than a fixed-speed turn.
            _player.transform.rotation = Quaternion.Slerp(_player.transform.rotation, rot, Time.deltaTime * 5f);
        }

        public override void DoBeforeLeaving()
        {
            if (_player && _camMgr.player1IntroPosObj)
            {
                _player.transform.position = _playerBasePos;
                _player.GetComponent<Player>().AnimController.SetIntroAnimation(false);
            }
            if (_introCam)
                _introCam.enabled = false;
            if (_animator)
                _animator.SetBool("Start", false);
        }
    }

    /// <summary>
    /// Mirrors Player1Intro with the player2 fields, but has no Dockyard drift and hands off to
    /// Fighting.
    /// </summary>
    public class Player2Intro : FSMState
    {
        private CameraManager _camMgr;
        private GameObject _player;
        private Animator _animator;
        private Camera _introCam;
        private Vector3 _playerBasePos = Vector3.zero;

        public Player2Intro(CameraManager camMgr)
        {
            this._camMgr = camMgr;
            stateID = (uint)Enums.CameraStates.Player2Intro;
        }

        public override void DoBeforeEntering()
        {
            if (_camMgr.player2IntroCamParant)
            {
                GameObject p2IntroCamGO = _camMgr.player2IntroCamParant.transform.FindChildGameObject("Camera");
                if (p2IntroCamGO)
                {
                    _introCam = p2IntroCamGO.GetComponent<Camera>();
                    if (_introCam)
                        _introCam.enabled = true;
                }
                _animator = _camMgr.player2IntroCamParant.GetComponent<Animator>();
                if (_animator)
                    _animator.SetBool("Start", true);
            }
            _player = GameManager.Instance.GetPlayerGO(Enums.PlayerType.Player2);
            if (_player && _camMgr.player2IntroPosObj)
            {
                _playerBasePos = _player.transform.position;
                _player.transform.position = _camMgr.player2IntroPosObj.position;
                HUD.Instance.ShowPlayerProps(GameManager.Instance.player2);
                _player.GetComponent<Player>().AnimController.SetIntroAnimation(true);
            }
        }

        public override void UpdateState()
        {
            _camMgr.ChangeStateAfter(.95f, Enums.CameraStates.Fighting, _animator);
            if (!_introCam || !_player)
                return;
            Quaternion rot = Quaternion.LookRotation(_introCam.transform.position - _player.transform.position);
            rot.x = _player.transform.rotation.x;
            rot.z = _player.transform.rotation.z;

            _player.transform.rotation = Quaternion.Slerp(_player.transform.rotation, rot, Time.deltaTime * 5f);
        }

        public override void DoBeforeLeaving()
        {
            if (_player && _camMgr.player2IntroPosObj)
            {
                _player.transform.position = _playerBasePos;
                _player.GetComponent<Player>().AnimController.SetIntroAnimation(false);
            }
            if (_introCam)
                _introCam.enabled = false;
            if (_animator)
                _animator.SetBool("Start", false);

            // As the last intro, turns off the tap-to-skip and player props that the earlier intro
            // states turned on.
            HUD.Instance.SetTapToSkipActive(false);
            HUD.Instance.DisablePlayerProps();
            
        }
    }

    public class Fighting : FSMState
    {
        private CameraManager _camMgr;
        private Transform _player1, _player2;
        /// <summary>
        /// Set as a side effect of each GetTargetPos call.
        /// </summary>
        private float _distance;
        /// <summary>
        /// SmoothDamp's velocity, carried from frame to frame; it is zeroed on ResetImmediate so
        /// damping starts from rest.
        /// </summary>
        private Vector3 _velocity = Vector3.zero;
        public Fighting(CameraManager camMgr)
        {
            this._camMgr = camMgr;
            stateID = (uint)Enums.CameraStates.Fighting;
        }

        public override void DoBeforeEntering()
        {
            // Turns the main camera back on, since LocationIntro turned it off, and unparents it
            // so no parent moves it.
            if (!_camMgr.GetComponent<Camera>().enabled)
                _camMgr.GetComponent<Camera>().enabled = true;
            if (_camMgr.transform.parent != null)
                _camMgr.transform.parent = null;
            InitPlayers();
            // The camera snaps to its pose on entry so the first SmoothDamp starts from the
            // correct framing; with a player missing, UpdateState waits for both.
            if (!IsAnyPlayerNull())
            {
                _camMgr.transform.position = GetTargetPos();
                _camMgr.transform.rotation = GetLookAtRotation();
            }

            HUD.Instance.EnableHUDElements(true);
            HUD.Instance.DisablePlayerProps();

            // Marks the level intro as done and hides the scene objects named "Papers_fx" and
            // "Smoke_fx" if they are active.
            LevelManager.Instance.LevelIntroDone = true;
            GameObject papers = GameObject.Find("Papers_fx");
            GameObject smoke = GameObject.Find("Smoke_fx");
            if (papers && papers.activeSelf)
                papers.SetActive(false);
            if (smoke && smoke.activeSelf)
                smoke.SetActive(false);
        }

        public override void UpdateState()
        {
            // While either player is missing, each frame queries both players again and leaves the
            // camera still.
            if (IsAnyPlayerNull())
            {
                InitPlayers();
                return;
            }
            TrackPlayers();
        }

        public override void DoBeforeLeaving()
        {

        }

        private bool IsAnyPlayerNull()
        {
            return _player1 == null || _player2 == null;
        }

        private void InitPlayers()
        {
            GameObject p1 = GameManager.Instance.GetPlayerGO(Enums.PlayerType.Player1);
            GameObject p2 = GameManager.Instance.GetPlayerGO(Enums.PlayerType.Player2);
            _player1 = (p1) ? p1.transform : null;
            _player2 = (p2) ? p2.transform : null;
        }

        private void TrackPlayers()
        {
            // ResetImmediate snaps the camera once and clears the flag; SmoothDamp then starts
            // again from rest at the snapped pose.
            if (_camMgr.ResetImmediate)
            {
                _camMgr.transform.position = GetTargetPos();
                _camMgr.transform.rotation = GetLookAtRotation();
                _velocity = Vector3.zero;
                _camMgr.ResetImmediate = false;
            }
            // Position is damped over _camMgr.smoothTime, while rotation eases at deltaTime*5.
            _camMgr.transform.position = Vector3.SmoothDamp(_camMgr.transform.position,
                                                    GetTargetPos(), ref _velocity, _camMgr.smoothTime);
            _camMgr.transform.rotation = Quaternion.Slerp(_camMgr.transform.rotation,
                                                           GetLookAtRotation(), Time.deltaTime * 5f);
        }

        /// <summary>
        /// Aims one unit along player1's up above the midpoint. Players at (0,0,0) and (4,0,0) with
        /// up (0,1,0) give a look point of (2,1,0). The result depends on the camera's current
        /// position, so at a snap the position is set first.
        /// </summary>
        private Quaternion GetLookAtRotation()
        {
            Vector3 lookAt = ((_player2.position - _player1.position) / 2 + _player1.position) + _player1.up ;
            return Quaternion.LookRotation(lookAt - _camMgr.transform.position);
        }

        private Vector3 GetTargetPos()
        {
            // Negative, and it grows with separation: 4 units apart with a multiplier of 0.5 gives
            // 4*-0.5-2 = -4.
            _distance = Vector3.Distance(_player1.position, _player2.position) * (-_camMgr.distanceMultiplier) - 2f;
            Vector3 normalizedDirection = (_player2.position - _player1.position).normalized;
            // Gives the horizontal perpendicular to the line between the players. For a direction
            // of (1,0,0) this is (0,0,1), so with _distance -4 and a midpoint of (2,0,0) the
            // camera goes to (2,height,-4). If the players share a point the direction is zero and
            // the camera sits above the midpoint.
            Vector3 targetDirection = Vector3.Cross(normalizedDirection, Vector3.up);
            Vector3 middlepoint = (_player1.position + _player2.position) / 2;
            Vector3 vcTargetPos = middlepoint + targetDirection * _distance;
            vcTargetPos.y = _camMgr.height;
            return vcTargetPos;
        }
    }

    /// <summary>
    /// Eases the camera to a fixed winning shot of the winner.
    /// </summary>
    public class PlayerWon : FSMState
    {
        private CameraManager _camMgr;
        public PlayerWon(CameraManager camMgr)
        {
            this._camMgr = camMgr;
            stateID = (uint)Enums.CameraStates.PlayerWon;
        }

        public override void DoBeforeEntering()
        {
            base.DoBeforeEntering();
            // Puts the winner at GameConsts.Consts.player1BaseLocalPos with zero rotation and
            // stops the finisher move.
            _camMgr.playerWon.transform.position = GameConsts.Consts.player1BaseLocalPos;
            _camMgr.playerWon.transform.eulerAngles = Vector3.zero;
            _camMgr.playerWon.GetComponent<Player>().AnimController.SetFinisherMove(false);
        }

        public override void UpdateState()
        {
            if (_camMgr.playerWon != null)
            {
                // winnigOffset is used as a world target point, approached at deltaTime*5 per
                // frame.
                _camMgr.transform.position = Vector3.Lerp(_camMgr.transform.position, _camMgr.winnigOffset, Time.deltaTime * 5f);
                _camMgr.transform.LookAt(_camMgr.playerWon.position + _camMgr.playerWon.up + _camMgr.winningLookAtOffset);
            }
        }
    }
}
