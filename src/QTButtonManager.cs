/*
 * Runs one quick-time sequence. Update spawns four QTButton prefabs under the HUD at least 0.35
 * seconds apart, and SpawnButton places each at a random spot at least 100 units from earlier
 * ones. OnClicked combines the buttons' static OnClicked results into one QuickTimeOutput event,
 * then destroys this manager half a second later.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Privador;

public class QTButtonManager : MonoBehaviour
{
  /// <summary>
  /// State 0 resets the timer, state 1 waits and spawns, and state 2 idles once all buttons are
  /// out.
  /// </summary>
  private int _spawnState;

  private int _numOfCorrectInput;
  private float _stateTimer;

  private int _numOfButtonsSpawned;


  /// <summary>
  /// Event to hook on
  /// </summary>
  public static event QTEvent QuickTimeOutput;

  /// <summary>
  /// Both dictionaries are keyed 0, 1, 2 and so on in acceptance order, and hold the x and y of
  /// each accepted position.
  /// </summary>
  private Dictionary<int, int> _xPosDict = new Dictionary<int, int>();
  private Dictionary<int, int> _yPosDict = new Dictionary<int, int>();
  /// <summary>
  /// Used both as the number of buttons to spawn and as the number of correct clicks needed for
  /// success.
  /// </summary>
  private int _numOfInputs = 4;

  private Canvas _canvas = new Canvas();

  // Use this for initialization
  void Start()
  {
    QTButton.OnClicked += OnClicked;
  }

  void OnDestroy()
  {
    QTButton.OnClicked -= OnClicked;
  }


  // Update is called once per frame
  void Update()
  {
    if (GameManager.Instance.gameState == GameManager.GameState.Paused)
    {
      return;
    }

    switch (_spawnState)
    {
      case 0:
        {
          _stateTimer = 0;
          ++_spawnState;
        }
        break;
      case 1:
        {
          _stateTimer += Time.deltaTime;
          if (_stateTimer > .35f)
          {
            SpawnButton();

            ++_numOfButtonsSpawned;

            _stateTimer = 0.0f;

            // Returning to state 0 costs one extra frame before the next wait begins.
            if (_numOfButtonsSpawned == _numOfInputs)
            {
              ++_spawnState;
            }
            else
            {
              _spawnState = 0;
            }
          }
        }
        break;
      case 2:
        {

        }
        break;
    }
  }

  void SpawnButton()
  {
    int xPos;
    int yPos;
    do
    {
      // Integer Random.Range excludes its upper bound, so x runs from -180 to 179 and y from -120
      // to 119, in the HUD's local space.
      xPos = UnityEngine.Random.Range(-180, 180);
      yPos = UnityEngine.Random.Range(-120, 120);
    } while (CheckForCorrectPos(xPos, yPos) == false); 

    //Spawn Button
    GameObject hudReference = GameManager.Instance.HUD;
    if (hudReference != null)
    {
      Debug.Log ("HUD name is " + hudReference.name);
      Button button = Instantiate(Resources.Load("ButtonPrefab/QTButtonNew", typeof(Button)), Vector3.zero, Quaternion.identity) as Button;
      button.transform.parent = hudReference.transform;
      button.transform.localPosition = new Vector3(xPos, yPos, 0);
    }

  }

  bool CheckForCorrectPos(int xPos, int yPos)
  {
    Debug.Log("In CHECK FOR CORRECT POSITION WHILE LOOP");
    // Accepted candidates are recorded here even if no button is later spawned for them.
    if (_xPosDict.Count > 0)
    {
      bool correctPosition = true;
      for (int i = 0; i < _xPosDict.Count; ++i)
      {
        Vector2 a = new Vector2(_xPosDict[i], _yPosDict[i]);
        Vector2 b = new Vector2(xPos, yPos);
        float result = Vector2.Distance(a, b);

        // Example: with (0, 0) stored, (60, 70) lies about 92.2 away and is rejected, while (80,
        // 70) lies about 106.3 away and is accepted.
        if (result < 100.0f)
        {
          correctPosition = false;
        }
      }
      if (correctPosition == true)
      {
        _xPosDict.Add(_xPosDict.Count, xPos);
        _yPosDict.Add(_yPosDict.Count, yPos);
      }
      return correctPosition;
    }
    else
    {
      _xPosDict.Add(0, xPos);
      _yPosDict.Add(0, yPos);
      return true;
    }
  }

  private void OnClicked(bool success)
  {
    if (success)
    {
      ++_numOfCorrectInput;

      // Success is raised only when all four buttons have been clicked; a single miss fails the
      // whole sequence at once, and only once.
      if(_numOfCorrectInput == _numOfInputs)
      {
        //call this after all the buttons have been clicked
          
        QuickTimeOutput(true);
        
        Destroy(gameObject, .5f);
      }
    }
    else
    {
        // The first miss ends the sequence: the buttons that time out after it are not heard.
        QTButton.OnClicked -= OnClicked;
        QuickTimeOutput(false);
      Destroy(gameObject, .5f);
    }
  }

  public delegate void QTEvent(bool inputRevecied);
}
