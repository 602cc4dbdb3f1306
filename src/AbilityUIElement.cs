/*
 * Displays one ability's level, progress text and fill bar. Awake loads the starting values for
 * player1 from PlayerXPSaveSystem, and UpdateAbilityVal accepts later values.
 */
using UnityEngine;
using UnityEngine.UI;
using Privador;

public class AbilityUIElement : MonoBehaviour {
  public Privador.GameConsts.Enums.PlayerAbilities abiltyType;
  private Text _currentLevelText;
  private Text _currentValText;
  private Image _fillerImage;

  private void Awake()
  {
    // These lookups need child objects named LevelNo, CurrentVal and Filler, carrying a Text, a
    // Text and an Image component in that order.
    _currentLevelText = GlobalHelper.FindChildGameObject(this.transform, "LevelNo", true).GetComponent<Text>();
    _currentValText = GlobalHelper.FindChildGameObject(this.transform, "CurrentVal", true).GetComponent<Text>();
    _fillerImage = GlobalHelper.FindChildGameObject(this.transform, "Filler", true).GetComponent<Image>();

    // vals holds the level, the current value and the required value, in that order, split from
    // the saved triple.
    string[] vals = PlayerXPSaveSystem.Instance.GetAbilityVals(GameManager.Instance.player1, abiltyType);
    int level = System.Convert.ToInt32(vals[0]);
    int currentVal = System.Convert.ToInt32(vals[1]);
    int xpRequiredForNextLevel = System.Convert.ToInt32(vals[2]);

    UpdateAbilityVal(level, currentVal, xpRequiredForNextLevel);
  }

  public void UpdateAbilityVal(int levelAquired, int currentVal, int xpRequiredForNextLevel)
  {
    string val = currentVal.ToString() + "/" + xpRequiredForNextLevel.ToString();
    // Example: currentVal 150 and xpRequiredForNextLevel 400 give the text "150/400" and a fill of
    // 0.375, and level 3 is shown as "03".
    float fillerAmt = (1.0f * currentVal) / (1.0f * xpRequiredForNextLevel);
    _currentLevelText.text = levelAquired.ToString("00");
    _currentValText.text = val;
    _fillerImage.fillAmount = fillerAmt;
  }
}
