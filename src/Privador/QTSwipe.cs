/*
 * Runs a swipe quick-time prompt. Update turns finished touch drags, or the H and L keys, into
 * swipe directions. AddSwipe counts consecutive swipes in the same direction and swaps the right
 * or up arrow sprite to show progress. When the count reaches MaxNumOfSwipes, Update raises the
 * static OnClicked event with that direction, flashes the active arrow and destroys the prompt a
 * second later; if MaxInputTime passes first, it destroys the prompt and reports NONE.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using static Privador.GameConsts;

namespace Privador
{
  public class QTSwipe : MonoBehaviour
  {
    private Vector3 fp;   //First touch position
    private Vector3 lp;   //Last touch position
    private float dragDistance;  //minimum distance for a swipe to be registered
    /// <summary>
    /// Holds Moved positions from every touch in one shared list, cleared when any touch ends.
    /// </summary>
    private List<Vector3> touchPositions = new List<Vector3>();
    private float _tsButtonSpawned;

    private Enums.SwipeStates _sState;
    private Enums.SwipeStates _prevSState;

    public int MaxNumOfSwipes = 10;

    private int _numOfSwipes;

    public Image _rightArrow;
    public Image _upArrow;

    public float MaxInputTime = 10.0f;

    private Animator _animator;

    public Sprite[] _arrowList;
    private bool _doOnce = false;

    /// <summary>
    /// Event to hook on
    /// </summary>
    public static event QTSwipeClickEvent OnClicked;

    // Use this for initialization
    void Start()
    {
      // The product is divided as integers before it becomes a float: a screen 1080 pixels high
      // gives 216.
      dragDistance = (Screen.height * 20) / 100;
      _tsButtonSpawned = 0;
      transform.localScale = new Vector3(1, 1, 1);
      _animator = GetComponent<Animator>();
    }

    private void AddSwipe(Enums.SwipeStates sState)
    {
      _sState = sState;
      // A swipe in a new direction restarts the count at 1 instead of adding to it.
      if (_prevSState == sState)
      {
        ++_numOfSwipes;
      }
      else
      {
        _numOfSwipes = 1;
      }

      //array for arrows
      int option = 10 / MaxNumOfSwipes;

      // The swipe that reaches the maximum changes no sprite; the completion check later in Update
      // reacts to it.
      if (_numOfSwipes >= MaxNumOfSwipes)
      {
        return; 
      }

      int currentArrowIndex = _numOfSwipes * option;


      // Left and down swipes have no case here, so they only change the count and the remembered
      // direction.
      switch (_sState)
      {
        case Enums.SwipeStates.Swipe_Right:
          {
            _rightArrow.GetComponent<Image>().sprite = _arrowList[currentArrowIndex - 1];
            
            if (_animator != null)
            {
              _animator.SetBool("RightArrow", true);
              _animator.SetBool("UpArrow", false);
            }

          }
          break;

        case Enums.SwipeStates.Swipe_Up:
          {
            _upArrow.GetComponent<Image>().sprite = _arrowList[currentArrowIndex - 1];
            if (_animator != null)
            {
              _animator.SetBool("UpArrow", true);
              _animator.SetBool("RightArrow", false);
            }
          }
          break;
      }

      _prevSState = sState;
    }

    IEnumerator FlashArrow(Image arrowImg)
    {
      float effDistX = arrowImg.GetComponent<Outline>().effectDistance.x;

      Debug.Log("Flash arrow " + effDistX);

      // Each frame, the outline grows by 0.2 and the scale by the frame time until the outline
      // passes 5; the arrow then fades to transparent over one second.
      while (effDistX <= 5.0f)
      {
        effDistX += 0.2f;
        arrowImg.GetComponent<Outline>().effectDistance = new Vector2(effDistX, effDistX);
     
        Vector3 scale = arrowImg.transform.localScale;
        arrowImg.transform.localScale = new Vector3(scale.x + Time.deltaTime, scale.y + Time.deltaTime, scale.z + Time.deltaTime);

        yield return null;
      }
     
      arrowImg.CrossFadeAlpha(0.0f, 1.0f, false);
    }
    // Update is called once per frame
    void Update()
    {

      foreach (var touch in Input.touches)
      {
        if (touch.phase == TouchPhase.Moved)
        {
          touchPositions.Add(touch.position);
        }

        if (touch.phase == TouchPhase.Ended && touchPositions.Count > 0)
        {
          // Only the first and last recorded points count, so a curved drag is judged by its end
          // points alone.
          fp = touchPositions[0];
          lp = touchPositions[touchPositions.Count - 1];
          touchPositions.Clear();

          if (Mathf.Abs(lp.x - fp.x) > dragDistance || Mathf.Abs(lp.y - fp.y) > dragDistance)
          {
            //It's a drag
            //check if the drag is vertical or horizontal
            if (Mathf.Abs(lp.x - fp.x) > Mathf.Abs(lp.y - fp.y))
            {   //If the horizontal movement is greater than the vertical movement...

              if ((lp.x) > (fp.x))  //If the movement was to the right)
              {   //Right swipe
                AddSwipe(Enums.SwipeStates.Swipe_Right);
              }
              else
              {   //Left swipe
                AddSwipe(Enums.SwipeStates.Swipe_Left);
              }

            }
            else
            {   //the vertical movement is greater than the horizontal movement
              if ((lp.y) > (fp.y))  //If the movement was up
              {   //Up swipe
                AddSwipe(Enums.SwipeStates.Swipe_Up);
              }
              else
              {   //Down swipe
                AddSwipe(Enums.SwipeStates.Swipe_Down);
              }
            }
          }
        }
      }

      if (Input.GetKeyDown(KeyCode.H))
      {
        AddSwipe(Enums.SwipeStates.Swipe_Up);
      }

      if (Input.GetKeyDown(KeyCode.L))
      {
        AddSwipe(Enums.SwipeStates.Swipe_Right);
      }

      // Nothing below advances, including the timeout, until a listener subscribes to OnClicked;
      // _doOnce stops the block after the first completion.
      if (OnClicked != null && !_doOnce)
      {

        if (_numOfSwipes >= MaxNumOfSwipes)
        {
          OnClicked(_sState);// just done once
          Destroy(gameObject, 1.0f);
          _tsButtonSpawned = 0;
				

          Image img = null;
          // Up is checked last, so it wins when both arrows are active.
          if (_rightArrow.IsActive())
          {
            img = _rightArrow;
          }
          if (_upArrow.IsActive())
          {
            img = _upArrow;
          }
          img.color = new Color(0, 1, 0);
          StartCoroutine("FlashArrow", img);
          _doOnce = true;
        }

				_tsButtonSpawned += Time.deltaTime;
				if (_tsButtonSpawned > MaxInputTime)
				{
					// Destroy takes effect at the end of the frame, so the NONE event on the next
					// line is still raised.
					Destroy(gameObject);
          OnClicked(Enums.SwipeStates.NONE);
				}
			}
		}

    public delegate void QTSwipeClickEvent(Enums.SwipeStates sState);
	}
}
