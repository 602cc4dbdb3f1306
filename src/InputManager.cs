/*
 * Turns a single touch into per-frame gesture flags. Each Update clears them, then sets moving
 * while the finger drags and blocked once it has been held still for over 0.8 s. On release it
 * sets slided for a drag longer than 30 pixels, or tapped otherwise; a touch that became a block
 * yields neither. Instance finds the scene's component or creates a persistent one.
 */
using UnityEngine;

public class InputManager : MonoBehaviour
{
    public Texture2D arrowTexRight, arrowTexLeft;
    protected InputManager() { }

    private static InputManager _instance = null;

    public bool dashLeft, dashRight, specialAttack, blocked;
    public bool tapped, moving, slided;

    public Vector2 moveDelta, position;

    public static InputManager Instance
    {
        get
        {
            if (_instance == null)
            {
                // A created controller is kept across scene loads; a found one is used as it is.
                _instance = GameObject.FindObjectOfType<InputManager>();
                if (_instance == null)
                {
                    GameObject contoller = new GameObject();
                    _instance = contoller.AddComponent<InputManager>();
                    DontDestroyOnLoad(contoller);
                }
            }
            return _instance;
        }
    }

    private Vector2 startPos = Vector2.zero,
                    endPos = Vector2.zero,
                    deltaPos = Vector2.zero;
    public bool ended = true;

    /// <summary>
    /// Makes the next Update skip entirely, so touch changes in that frame set no flags.
    /// </summary>
    private bool cancelInputsThisFrame;

    public void CancelInputs()
    {
        tapped = false;
        slided = false;
        moving = false;
        blocked = false;
        cancelInputsThisFrame = true;
    }

    void Update()
    {
        if (cancelInputsThisFrame)
        {
            cancelInputsThisFrame = false;
            return;
        }

        tapped = false;
        slided = false;
        moving = false;
        blocked = false;
        // With zero or several touches all flags stay cleared and the stored gesture state is left
        // unchanged.
        if (Input.touchCount == 1)
        {
            position = Input.touches[0].position;
            if (Input.touches[0].phase == TouchPhase.Began)
            {
                startPos = Input.touches[0].position;
                endPos = startPos;
                moving = false;
                _startBlockTimer = true;
            }
            else if (Input.touches[0].phase == TouchPhase.Moved)
            {
                endPos = Input.touches[0].position;
                moveDelta = Input.touches[0].deltaPosition;
                moving = true;
                // Only time held still counts toward a block.
                _blockTimer = 0;
            }
            else if (Input.touches[0].phase == TouchPhase.Ended || Input.touches[0].phase == TouchPhase.Canceled)
            {
                ended = true;
                // Only a Moved phase updates endPos, so a release without dragging measures 0 and
                // counts as a tap.
                deltaPos = endPos - startPos;
                if (deltaPos.magnitude > 30 && !_touchBlocked)
                {
                    slided = true;
                }
                else if (!_touchBlocked)
                {
                    tapped = true;
                }
                ResetBlockParams();
            }
            CheckIsBlocked();
        }
    }

    float _blockTimer;
    bool _startBlockTimer;
    // Whether the current touch has become a block; kept until its release.
    bool _touchBlocked;

    void CheckIsBlocked()
    {
        if (_startBlockTimer && !blocked)
        {
            _blockTimer += Time.deltaTime;
            // blocked is cleared at the top of every Update, so this sets it again each frame
            // while the finger stays still; releasing resets the timer through ResetBlockParams.
            if (!tapped && !moving && _blockTimer > 0.8f && !slided)
            {
                blocked = true;
                _touchBlocked = true;
            }
        }
    }

    void ResetBlockParams()
    {
        blocked = false;
        _touchBlocked = false;
        _startBlockTimer = false;
        _blockTimer = 0;
    }
}
