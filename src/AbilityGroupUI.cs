/*
 * Shows the saved player level and forwards ability progress to the AbilityUIElement children
 * under this object. Other scripts, such as PlayerXPSystem, reach it through the static Instance
 * that Awake sets.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Privador;

public class AbilityGroupUI : MonoBehaviour {
  private static AbilityGroupUI _instance = null;
  public static AbilityGroupUI Instance
  {
    get { return _instance; }
  }

  public Text playerLevelText;
  public List<AbilityUIElement> abilityUIs = new List<AbilityUIElement>();


  private void Awake()
  {
    _instance = this;
  }
	// Use this for initialization
	void Start () {
    // The scene hands the level text in.
    if (playerLevelText != null)
    {
      // The saved level string is shown exactly as stored, such as "06", with no reformatting.
      playerLevelText.text = PlayerXPSaveSystem.Instance.GetPlayerLevel(GameManager.Instance.player1);
    }
    // Replaces any list assigned in the Inspector with the child elements found at startup.
    abilityUIs = new List<AbilityUIElement>(GetComponentsInChildren<AbilityUIElement>());
	}

  public void UpdateAbilities(Privador.GameConsts.Enums.PlayerAbilities abilityType, int level, int currentVal, int targetValForNextLevel)
  {
    foreach(var ability in abilityUIs)
    {
      // Every element with a matching type is updated, so duplicate elements all change together.
      if (ability.abiltyType == abilityType)
      {
        ability.UpdateAbilityVal(level, currentVal, targetValForNextLevel);
      }
    }
  }

  public void SetPlayerLevel(int level)
  {
    if (playerLevelText != null)
    {
      playerLevelText.text = level.ToString("00");
    }
  }
}
