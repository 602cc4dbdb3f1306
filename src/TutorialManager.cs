using System.Collections;
using UnityEngine;
using Privador;
using static Privador.GameConsts.Enums;
using Privador.UI;

/// <summary>
/// This deals with Training the player how to fight and do various things with the combat system...
/// </summary>
public class TutorialManager : SingleTon<TutorialManager>
{
	#region DECLARATIONS

	private bool _isGoingToNextTutorial;
	public bool IsTutorialStarted { get; set; }

	public CombatActions activeTutorial;

	#endregion

	/// <summary>
	/// This sets the first tutorial...
	/// </summary>
	public void StartTutorial()
	{
		// Started by name, so stopping it would need StopCoroutine with the same string.
		StartCoroutine("StartCombatTutorial");
	}

	/// <summary>
	/// Since the level gets loaded it takes time hence we need to wait a few seconds for the loading to complete and go on with the tutorial....
	/// </summary>
	/// <returns></returns>
	private IEnumerator StartCombatTutorial()
	{
		// Waits for the level to finish loading before the tutorial UI appears.
		yield return new WaitForSeconds(1.2f);

		IsTutorialStarted = true;

		HUD.Instance.EnableTutorialUI(true);

		SetUp("Now learn some combat moves");

		yield return new WaitForSeconds(2f);

		activeTutorial = CombatActions.PerformLightAttack;

		SetUpTutorial();
	}

	public void SetActiveTutorial(CombatActions to)
	{
		if (activeTutorial != to)
		{
			activeTutorial = to;
		}
	}

	private void Update()
	{
	}

	/// <summary>
	/// Based on where we are in the Tutorial set up the text..
	/// </summary>
	private void SetUpTutorial()
	{
		switch (activeTutorial)
		{
			case CombatActions.PerformLightAttack:
				SetUp("Tap anywhere on screen to perform a light attack.");
				break;
			case CombatActions.PerformHeavyAttack:
				SetUp("Swipe your finger anywhere on the screen to perform a heavy attack.");
				break;
			case CombatActions.Perform2LightHits:
				SetUp("Tap on the screen twice to perform a 2 Hit light attack combo.");
				break;
			case CombatActions.Perform2HeavyHits:
				SetUp("Swipe your finger twice to perform a 2 Hit heavy attack combo");
				break;
			case CombatActions.Perform3LightHits:
				SetUp("Tap on the screen thrice to perform a 3 Hit light attack combo");
				break;
			case CombatActions.Perform3HeavyHits:
				SetUp("Swipe your finger thrice to perform a 3 Hit heavy attack combo");
				break;
			case CombatActions.PerformBlock:
				SetUp("Now that you have mastered the art of attacks, press and hold the screen for a second to defend yourself from the opposition.");
				break;
			case CombatActions.PerformSpecialAttack:
				SetUp("Tap on the Special Move icon to perform a Special.");
				break;
			case CombatActions.PerformFinisherMove:
				SetUp("Tap on the Finisher icon to perform a Finisher.");
				break;
			default:
				break;
		}
	}

	private void SetUp(string text)
	{
		TutorialUI.Instance.SetTutorialText(text, Color.white);
	}

	/// <summary>
	/// Called when a player has done a certain task....
	/// </summary>
	/// <param name="action"></param>
	public void DoneAction(CombatActions action)
	{
		// Only the action the current step asks for counts.
		if (action == activeTutorial)
		{
			// Block is the last step and needs no guard, because SetToNextAction sets
			// activeTutorial to Nothing at once, so repeats stop matching.
			if (activeTutorial == CombatActions.PerformBlock)
			{
				StartCoroutine("SetToNextAction", true);
			}
			else if(!_isGoingToNextTutorial)
			{
				StartCoroutine("SetToNextAction", false);
				// This guard stops repeated actions during the success message from starting a
				// second advance, and it is cleared once the next step is set up.
				_isGoingToNextTutorial = true;
			}
		}
	}

	private IEnumerator SetToNextAction(bool isFinalTutorial)
	{
		if (isFinalTutorial)
		{
			activeTutorial = CombatActions.Nothing;
		}

		SetUp(string.Empty);

		GameManager.Instance.IsTutorialMessageBeingDisplayed = true;

		yield return StartCoroutine(Gratification.Instance.LevelUpText("SUCCESS!", 0.8f));

		yield return new WaitForSeconds(0.2f);
		

		if (isFinalTutorial)
		{
			
			yield return StartCoroutine(Gratification.Instance.LevelUpText("WELCOME TO REAL FIGHTING!", 1f));

			yield return new WaitForSeconds(2f);

			// The tutorial flags and UI are turned off before completion is saved, and the message
			// flag is cleared last.
			GameManager.Instance.IsTutorialActive = false;

			HUD.Instance.EnableTutorialUI(false);

			EndTutorial();

			GameManager.Instance.IsTutorialMessageBeingDisplayed = false;
		}
		else
		{
			// The next step is the action whose value is twice the current one, so the
			// CombatActions values must double from step to step in tutorial order.
			activeTutorial = (CombatActions) ((int) activeTutorial*2);
			SetUpTutorial();
			_isGoingToNextTutorial = false;
		}
	}

	/// <summary>
	/// Called when a Tutorial Mission is done...
	/// </summary>
	public void EndTutorial()
	{
		SaveManager.SetBool("TutorialDone", true);
		AchievementTracker.Instance.TrackAchievement("Certified", false);
	}
}
