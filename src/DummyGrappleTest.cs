/*
 * Test harness for a grapple. On a left click or G, a Player2 instance starts moving its parent to
 * Player1's position plus a fixed offset for m_GrappleAdjustTime seconds. A Player1 instance only
 * calls SetGrapple.
 */
using UnityEngine;
using Privador;
using static Privador.GameConsts;

public class DummyGrappleTest : MonoBehaviour {

    public Enums.PlayerType playerType;
    public float m_GrappleAdjustTime = .5f;

    private Animator _animator;

    private bool _isInGrappleMovement;
    private GameObject _otherPlayer;
    /// <summary>
    /// Added in world space to Player1's position.
    /// </summary>
    private Vector3 _offsetVal = new Vector3(1.15f, 0, -0.25f); 
    private float _tsLerpStarted;
    void Start()
    {
        _animator = GetComponent <Animator>();
        // Plays the animator at a fifth of its normal speed.
        _animator.speed = .2f;
    }

    void Update()
    {
        if(Input.GetKeyDown(KeyCode.Mouse0) || Input.GetKeyDown(KeyCode.G))
        {
            if(playerType == Enums.PlayerType.Player1)
            {
                SetGrapple(true);               
            }
            else
            {
                SetGrapple(true);
                SetIsVictim(true);
                _isInGrappleMovement = true;
                _tsLerpStarted = 0;
                _otherPlayer = GameManager.Instance.GetPlayerGO(Enums.PlayerType.Player1);
            }
        }
        if(_isInGrappleMovement)
        {
            MoveToGrapplePoint();
        }
    }

    public void SetGrapple(bool val)
    {
    }

    public void SetIsVictim(bool val)
    {
    }

    private void MoveToGrapplePoint()
    {
        _tsLerpStarted += Time.deltaTime;
        if (_tsLerpStarted > m_GrappleAdjustTime)
        {
            _tsLerpStarted = 0;
            _isInGrappleMovement = false;
        }
        // The Lerp factor is m_GrappleAdjustTime, not scaled by time, so with 0.5 each frame
        // closes half the remaining gap. This repeats until more than 0.5 s has passed, and the
        // reset frame still moves once.
        transform.parent.position = Vector3.Lerp(transform.parent.position, _otherPlayer.transform.position + _offsetVal, m_GrappleAdjustTime);
    }
}
