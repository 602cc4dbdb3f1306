/*
 * Moves the camera through a state machine of six camera states: idle, location intro, the two
 * player intros, fighting and player won. Each unpaused frame it updates the machine and copies
 * the active state ID into currentCamState. A tap while the HUD's tap-to-skip prompt is up jumps
 * any intro state straight to Fighting. Every frame it also casts a 2-unit ray forward, turns each
 * MaterialHolder it hits transparent and restores the ones hit before. All states except Idle
 * receive this manager, and GetIntroObjects fills the intro transforms from a parent it is given.
 */
using UnityEngine;
using Privador;
using GameConsts = Privador.GameConsts;

public class CameraManager : MonoBehaviour {
    /// <summary>
    /// Backing field for Instance. It holds the last instance to run Awake and is null before any
    /// Awake.
    /// </summary>
    private static CameraManager _instace = null;
    public static CameraManager Instance {
        get {
            return _instace;
        }
    }

    public float distanceMultiplier = 1.0f;
    public float height = 1.5f;
    public float smoothTime = 0.5f;
    public Vector3 winnigOffset = new Vector3(-2, -1.5f, 5);
    public Vector3 winningLookAtOffset = Vector3.zero;

    [HideInInspector]
    public Transform locationIntroParentObj;
    [HideInInspector]
    public Transform locationIntroAnimObj;
    [HideInInspector]
    public Transform player1IntroCamParant;
    [HideInInspector]
    public Transform player2IntroCamParant;
    [HideInInspector]
    public Transform player1IntroPosObj;
    [HideInInspector]
    public Transform player2IntroPosObj;
    [HideInInspector]
    public Transform playerWon;

    /// <summary>
    /// Copied from the state machine in every unpaused Update, so it keeps its last value while the
    /// game is paused. SkipIntro decides by this field.
    /// </summary>
    public GameConsts.Enums.CameraStates currentCamState;

    public bool ResetImmediate { get; set; }

    private StateMachine _camStateMachine;

    /// <summary>
    /// Holders that the last hit made transparent; the next check sets them opaque again.
    /// </summary>
    public System.Collections.Generic.List<MaterialHolder> _prevMatHolders
     = new System.Collections.Generic.List<MaterialHolder>();
    private MaterialHolder _prevMatHolder;

    private void Awake()
    {
        _instace = this;
        // The state machine only exists after this call, so SetState and Update depend on Awake
        // having run.
        SetupSates();
    }

    private void Update() {

        // While paused there is no state update, no skip input and no obstruction check.
        if (GameManager.Instance.gameState == GameManager.GameState.Paused)
        {
            return;
        }

        _camStateMachine.Update();
        // StateID is cast straight to CameraStates, the reverse of the uint cast in SetState, so
        // both use the same numbering.
        currentCamState = (GameConsts.Enums.CameraStates)_camStateMachine.CurrentState.StateID;

        if (Input.GetMouseButtonDown(0))
        {
            if (HUD.Instance.IsTapToSkipActive())
            {
                SkipIntro();
            }
        }
        CheckObstruction();
    }

    public void GetIntroObjects(Transform introStuffParant)
    {
        // Each child is found by its exact name under the given parent; locationIntroParentObj is
        // not set here.
        locationIntroAnimObj = GlobalHelper.FindChildGameObject(introStuffParant, "Intro_cam1_anim").transform;
        player1IntroCamParant = GlobalHelper.FindChildGameObject(introStuffParant, "Char1_intro_cam").transform;
        player1IntroPosObj = GlobalHelper.FindChildGameObject(introStuffParant, "Char1_position").transform;
        player2IntroCamParant = GlobalHelper.FindChildGameObject(introStuffParant, "Char2_intro_cam").transform;
        player2IntroPosObj = GlobalHelper.FindChildGameObject(introStuffParant, "Char2_position").transform;
    }

    public void SetState(GameConsts.Enums.CameraStates toState)
    {
        _camStateMachine.ChangeState((uint)toState);
    }

    public void ResetPosAndRot()
    {
        // Local values, so the camera snaps onto its parent's origin and orientation.
        transform.localPosition = Vector3.zero;
        transform.localRotation = Quaternion.Euler(Vector3.zero);
    }

    public void ChangeStateAfter(float animTime, GameConsts.Enums.CameraStates toState, Animator animator)
    {
        // Reads layer 0 only. A normalizedTime of 1 is one full play of the clip, so with animTime
        // 0.95 a time of 0.96 switches state.
        if(animator.GetCurrentAnimatorStateInfo(0).normalizedTime > animTime)
        {
            // Nothing switches while layer 0 sits in a state named "Empty".
            if(!animator.GetCurrentAnimatorStateInfo(0).IsName("Empty"))
            {
                SetState(toState);
            }
        }
    }

    public void SetPlayerWonState(Transform player)
    {
        // The winner is stored before the switch, so it is already set when PlayerWon takes over.
        playerWon = player;
        SetState(GameConsts.Enums.CameraStates.PlayerWon);
    }

    private void SetupSates()
    {
        _camStateMachine = new StateMachine();

        CameraStateImpl.Idle idleState = new CameraStateImpl.Idle();
        CameraStateImpl.LocationIntro locationIntroState = new CameraStateImpl.LocationIntro(this);
        CameraStateImpl.Player1Intro player1IntroState = new CameraStateImpl.Player1Intro(this);
        CameraStateImpl.Player2Intro player2IntroState = new CameraStateImpl.Player2Intro(this);
        CameraStateImpl.Fighting fightingState = new CameraStateImpl.Fighting(this);
        CameraStateImpl.PlayerWon playerWonState = new CameraStateImpl.PlayerWon(this);

        _camStateMachine.AddState(idleState);
        _camStateMachine.AddState(locationIntroState);
        _camStateMachine.AddState(player1IntroState);
        _camStateMachine.AddState(player2IntroState);
        _camStateMachine.AddState(fightingState);
        _camStateMachine.AddState(playerWonState);
    }

    private void SkipIntro()
    {
        // Only the three intro states can be skipped; taps in any other state change nothing, not
        // even the prompt.
        if ((currentCamState == GameConsts.Enums.CameraStates.LocationIntro) ||
        (currentCamState == GameConsts.Enums.CameraStates.Player1Intro) ||
        (currentCamState == GameConsts.Enums.CameraStates.Player2Intro))
        {
            SetState(GameConsts.Enums.CameraStates.Fighting);
            HUD.Instance.SetTapToSkipActive(false);
        }
    }

    private void CheckObstruction()
    {
        // Drawn only in the Scene view, with the same 2-unit length as the cast below.
        Debug.DrawRay(transform.position,transform.forward*2f);
        // RaycastAll returns every collider within 2 units along the forward axis, not just the
        // nearest, and in no fixed order.
        RaycastHit[] hits = Physics.RaycastAll(transform.position,transform.forward,2f);
        if(hits.Length > 0)
        {
            // The previous holders are restored once, then every hit that carries a
            // MaterialHolder turns transparent.
            foreach(MaterialHolder matHolder in _prevMatHolders)
            {
                matHolder.SetTransparent(false);
            }

            _prevMatHolders.Clear();
            for(int i = 0; i < hits.Length; ++i)
            {
                // Only the collider's own GameObject is searched, not its parents.
                MaterialHolder matHolder = hits[i].collider.GetComponent<MaterialHolder>();

                if(matHolder != null)
                {
                    _prevMatHolders.Add(matHolder);
                    matHolder.SetTransparent(true);

                }
            }
        }
        else
        {
            // When nothing is hit, the previous holders go back to opaque.
            foreach(MaterialHolder matHolder in _prevMatHolders)
            {
                matHolder.SetTransparent(false);
            }
        }
    }
}
