/*
 * Pause screen built on UIScreen. Awake caches the RESTART button, which OnEnable hides for
 * tournament games. Until resume is chosen, Update pauses GameManager again whenever its state is
 * not Paused. The RESUME button and Escape both return to the HUD, unpause and set _resumePressed.
 * MAIN MENU asks for confirmation, and Yes loads the main menu scene.
 */
using UnityEngine;
using UnityEngine.UI;

using Privador;
using Privador.UI;
using MeldeLia;
public class PauseMenu : UIScreen
{

	private GameObject restartButton;

	/// <summary>
	/// Set on resume so Update stops re-pausing in the frames before the screen closes; cleared in
	/// OnEnable.
	/// </summary>
	private bool _resumePressed = false;

    [SerializeField]
    private GameObject m_goRecordBtn;   
    [SerializeField]
    private Text recordBtnText;


	public override void Awake() 
	{
		base.Awake();

		restartButton = GlobalHelper.FindChildGameObject(transform, "RESTART",true);
	}

	void OnEnable()
	{
		if (SingleTon<GameManager>.Instance.gameType == GameConsts.Enums.GameType.Tournament)
        {
			restartButton.SetActive(false);
        }
        else
        {
			restartButton.SetActive(true);
        }
		_resumePressed = false;
	}

	public override void Update() 
	{
		base.Update();

		// Keeps the game paused while this screen is open, even if something else changes the
		// state.
		if (SingleTon<GameManager>.Instance.gameState != GameManager.GameState.Paused && !_resumePressed)
		{
			SingleTon<GameManager>.Instance.Pause(true);
		}
	}

	void Start()
	{
		// Escape first closes an open HUD description popup; otherwise it resumes only when no
		// UIPopUpManager popup is open, so it never resumes behind a confirm dialog.
		onEscape = () =>
		{
			if (SingleTon<HudUIDescription>.Instance.IsAnyPopUpActive())
			{
				SingleTon<HudUIDescription>.Instance.Close();
			}
			else if (!UIPopUpManager.Instance.IsAnyPopupActive)
			{
				UIScreenManager.Instance.GoToScreen(UIEnums.UIScreenID.HUD,true);

				// Unpauses only when the state is Paused.
				if (SingleTon<GameManager>.Instance.gameState == GameManager.GameState.Paused)
				{
					SingleTon<GameManager>.Instance.Pause(false);
				}

				_resumePressed = true;
			}
		};					
    }

	public override void OnClick(Button button)
	{
		// Base handling runs before the name dispatch.
		base.OnClick(button);

		switch (button.name)
		{
			case "RESUME":
				UIScreenManager.Instance.GoToScreen(UIEnums.UIScreenID.HUD,true);
				
				if (SingleTon<GameManager>.Instance.gameState == GameManager.GameState.Paused)
				{
					SingleTon<GameManager>.Instance.Pause(false);
				}
				_resumePressed = true;
			break;
			case "RESTART":
				SingleTon<GameManager>.Instance.RestartLevel();
				SingleTon<GameManager>.Instance.DisableAllPowerups();
			break;
			case "MAIN MENU":
					// Tournament games get a leave-tournament message; both messages share the
					// same Yes and No handlers.
					if(SingleTon<GameManager>.Instance.gameType == GameConsts.Enums.GameType.Tournament)
					{
						UIPopUpManager.Instance.ShowPopup("ARE YOU SURE YOU WANT TO LEAVE TOURNAMENT?", YesEvent, NoEvent);
					}
					else
					{
						UIPopUpManager.Instance.ShowPopup("ARE YOU SURE YOU WANT TO QUIT?", YesEvent, NoEvent);
					}
			break;


            case ("EVERYPLAYSHARE"):
                {
                }
                break;
            default:
				break;
		}
	}

	void YesEvent()
	{
		// Loads the main menu scene, then shows an interstitial only if an ads instance exists.
		SingleTon<GameManager>.Instance.LoadLevel(GameConsts.Enums.Scenes.MainMenu);

		if (PrivadorAds.GetInstance())
		{
			PrivadorAds.GetInstance().ShowInterstitial();
		}
	}
	
	void NoEvent()
	{

	}

    void Everyplay_RecordingStopped()
    {
        // Resets the record button's label to "SHARE".
        recordBtnText.text = "SHARE";
    }
	
	void OnDisable()
	{

	}
}
