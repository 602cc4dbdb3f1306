/*
 * A single quick-time button. A click reports true through the static OnClicked event and removes
 * the button; 1.5 unpaused seconds without a click report false and remove it.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Privador;

/// <summary>
/// QT button.
/// </summary>
public class QTButton : MonoBehaviour
{
  /// <summary>
  /// Event to Hook on
  /// </summary>
  public static event QTButtonClickEvent OnClicked;

  private float _tsButtonSpawned;

  public bool ButtonInputReceived {get;set;}
	// Use this for initialization
	void Start () 
  {
    ButtonInputReceived = false;
    Button btn = this.GetComponent<Button>();
    btn.onClick.AddListener(() => { OnClick(); });
    _tsButtonSpawned = 0;
    transform.localScale = new Vector3(1, 1, 1);
	}

  public void OnClick()
  {
    // Reacts only when the selected object is named "QTButtonNew(Clone)", the name Unity gives an
    // instance of the QTButtonNew prefab that QTButtonManager loads.
    switch (EventSystem.current.currentSelectedGameObject.name)
    {
      case "QTButtonNew(Clone)": 
        {
          ButtonInputReceived = true;
          if (OnClicked != null)
          {
            OnClicked(true);
          }
          Destroy(gameObject);
        }
        break;
    }
  }

	// Update is called once per frame
	void Update () 
  {
    // The timeout clock stops while the game is paused.
    if (GameManager.Instance.gameState == GameManager.GameState.Paused)
    {
      return;
    }
    _tsButtonSpawned += Time.deltaTime;
    if(_tsButtonSpawned >= 1.5f)
    {
      // ButtonInputReceived stops a button clicked earlier in the frame from also reporting a miss
      // before its destruction takes effect.
      if(!ButtonInputReceived)
      {
        if (OnClicked != null)
          OnClicked(false);
      }
      Destroy(gameObject);
    }
	}

  public void DestoryButton()
  {
    Destroy(gameObject);
  }


  public delegate void QTButtonClickEvent(bool inputRevecied);

}//QTButton
