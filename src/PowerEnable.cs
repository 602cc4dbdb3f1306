/*
 * Runs the pre-fight power-up panel. It has four toggles, whose order under powerUpButtons (0 HP
 * booster, 1 damage booster, 2 special attack, 3 double XP) also indexes countText and
 * disabledSprites. On enable, each toggle is interactable only if GameManager reports a positive
 * count, and every count label is refreshed. Turning a toggle on enables that power-up and passes
 * -1 to SetPowerUpCount; turning it off disables it and passes +1. Outside the tutorial the panel
 * opens for enabledTime seconds and then closes. In the tutorial it stays open until the callback
 * in ShowPowerUpInfo starts that timed display.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using UnityEngine.UI;
using UnityEngine.EventSystems;
using Privador;
using GameConsts = Privador.GameConsts;

public class PowerEnable : MonoBehaviour 
{

	public float enabledTime = 5f;
	public GameObject powerUpButtons;
	public GameObject[] countText;
	public Sprite[] disabledSprites;

    private static Dictionary<string, int> sv;

    private Animator _animator;

    private GameObject _animatingArrow;

    void OnEnable()
	{

		// The index argument must match the child order under powerUpButtons and the order of
		// countText.
		SetInteractability( GameConsts.Enums.PowerupFlags.HPBooster, 0 );
		SetInteractability( GameConsts.Enums.PowerupFlags.DamageBooster, 1 );
		SetInteractability( GameConsts.Enums.PowerupFlags.SpecialAttack, 2 );
		SetInteractability( GameConsts.Enums.PowerupFlags.DoubleXP, 3 );

		UpdatePowerUpText( GameConsts.Enums.PowerupFlags.HPBooster, 0 );
		UpdatePowerUpText( GameConsts.Enums.PowerupFlags.DamageBooster, 1 );
		UpdatePowerUpText( GameConsts.Enums.PowerupFlags.SpecialAttack, 2 );
		UpdatePowerUpText( GameConsts.Enums.PowerupFlags.DoubleXP, 3 );

	}

    // Use this for initialization
    void Start () 
	{

        _animator = GetComponent<Animator>();
        if(!GameManager.Instance.IsTutorialActive)
        {
            // Started by name, so StopCoroutine with the same string can cancel it.
            StartCoroutine("DisplayPowerUpPanel");
        }
        else
        {
            // In the tutorial the panel just opens, with no timer and without enabling the special
            // move button.
            _animator.SetBool("IsOpen", true);
        }

		Toggle[] toggles = GetComponentsInChildren<Toggle>();

		foreach( Toggle t in toggles )
        {
            // The lambda drops which toggle fired, so OnValueChanged works it out from the
            // selected object's name.
            t.onValueChanged.AddListener( (value) => OnValueChanged(value) );
        }

        // Found only in Start, so if ShowPowerUpInfo runs earlier the arrow is null and gets
        // skipped.
        _animatingArrow =GlobalHelper.FindChildGameObject(transform, "Arrow");
    }

	IEnumerator DisplayPowerUpPanel () 
	{
        // With an Animator the panel opens, waits, closes and then allows the special move button.
        // Without one it waits and then deactivates the whole object.
        if(_animator)
        {
            _animator.SetBool("IsOpen", true);
            yield return new WaitForSeconds(enabledTime);
            _animator.SetBool("IsOpen", false);
            HUD.Instance.CanShowSpecialMoveButton = true;
        }
        else
        {
            yield return new WaitForSeconds(enabledTime);
            gameObject.SetActive(false);
        }

    }

	public void SetInteractability( GameConsts.Enums.PowerupFlags powerUp, int index  )
	{
		Toggle toggle = powerUpButtons.transform.GetChild(index).GetComponent<Toggle>();

		// A count of zero or less disables the toggle and swaps in its disabled sprite; a positive
		// count later re-enables it but keeps that sprite.
		if( GameManager.Instance.GetPowerUpCount( powerUp ) <= 0 )
		{
			toggle.interactable = false;
			SetDisableSprite(powerUp,index);
		}
		else
		{
			toggle.interactable = true;
		}
	}

	private void SetDisableSprite( GameConsts.Enums.PowerupFlags powerUp, int index )
	{
		// The child and the sprite are both chosen by powerUp, in the same 0–3 order used in
		// OnEnable.
		switch( powerUp )
		{
			case GameConsts.Enums.PowerupFlags.HPBooster:
				powerUpButtons.transform.GetChild(0).GetComponent<Image>().sprite = disabledSprites[0];
				break;
			case GameConsts.Enums.PowerupFlags.DamageBooster:
				powerUpButtons.transform.GetChild(1).GetComponent<Image>().sprite = disabledSprites[1];
                break;
			case GameConsts.Enums.PowerupFlags.SpecialAttack:
				powerUpButtons.transform.GetChild(2).GetComponent<Image>().sprite = disabledSprites[2];
				break;
			case GameConsts.Enums.PowerupFlags.DoubleXP:
				powerUpButtons.transform.GetChild(3).GetComponent<Image>().sprite = disabledSprites[3];
				break;
			default:
				break;
		}
	}

	public void UpdatePowerUpText( GameConsts.Enums.PowerupFlags powerUp, int index )
	{
		Text toggleText = countText[index].GetComponent<Text>();
		toggleText.text = GameManager.Instance.GetPowerUpCount (powerUp).ToString();
	}


	private void EnablePowerUp( bool val, GameConsts.Enums.PowerupFlags powerUp, int index )
	{
		if(val)
		{
			GameManager.Instance.EnablePowerUp( powerUp );
		}
		else
		{
			GameManager.Instance.DisablePowerUp( powerUp );
		}
		// After the change, the label is read back from GameManager, so it shows whatever count
		// SetPowerUpCount left.
		GameManager.Instance.SetPowerUpCount( powerUp, ( val ? -1 : 1) );
		UpdatePowerUpText( powerUp, index );
	}

	public void OnValueChanged( bool value )
	{
		// Object names other than the four listed fall through and change nothing.
		switch(UnityEngine.EventSystems.EventSystem.current.currentSelectedGameObject.name)
		{
			case "HealthBoost":
				EnablePowerUp( value, GameConsts.Enums.PowerupFlags.HPBooster, 0 );
				break;
			case "ExtraDamage":
				EnablePowerUp( value, GameConsts.Enums.PowerupFlags.DamageBooster, 1 );
				break;
			case "SpecialAttack":
				EnablePowerUp( value, GameConsts.Enums.PowerupFlags.SpecialAttack, 2 );
				break;
			case "DoubleXp":
				EnablePowerUp( value, GameConsts.Enums.PowerupFlags.DoubleXP, 3 );
				break;
		}
	}

    public void ShowPowerUpInfo()
    {
        // The game pauses while the highlight is shown; the callback unpauses only if the state is
        // still Paused.
        GameManager.Instance.Pause(true);

        if (_animator)
        {
            _animator.SetBool("IsOpen", true);
        }

        if(_animatingArrow!= null)
        {
            _animatingArrow.SetActive(true);
        }
        HudUIDescription.Instance.HighLightElement(powerUpButtons.transform.parent.gameObject, "You can equip or un-equip power-ups of your choice before starting the fight. Please visit STORE in Main Menu for detailed information related to each power-up. Now go and try some powerups.", () =>
        {
            if (_animatingArrow != null)
            {
                _animatingArrow.SetActive(false);
            }
            // Restarts the timed display, so the panel closes after enabledTime, and then the
            // tutorial starts.
            StartCoroutine("DisplayPowerUpPanel");
            if (GameManager.Instance.gameState == GameManager.GameState.Paused)
            {
                GameManager.Instance.Pause(false);
            }
            TutorialManager.Instance.StartTutorial();
        });
    }
}
