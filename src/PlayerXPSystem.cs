/*
 * Collects per-fight XP for player1's attack, health and special abilities and passes each total
 * to its Ability through a coroutine. It also derives the overall player level from the three
 * ability levels, shows it on AbilityGroupUI and saves it through PlayerXPSaveSystem.
 */
using System.Collections.Generic;
using UnityEngine;
using Privador;

public class PlayerXPSystem : SingleTon<PlayerXPSystem> {

  public List<Ability> abilities; //0 - attack, 1 - health, 2 - special

  private int _currnetFightAttackXP; //0 - attack

  public int CurrnetFightAttackXP
  {
    get { return _currnetFightAttackXP; }
  }

  private int _currentFightHealthXP; //1 - health

  public int CurrentFightHealthXP
  {
    get { return _currentFightHealthXP; }
  }

  private int _currentFightSpecialXP; //2 - special

  public int CurrentFightSpecialXP
  {
    get { return _currentFightSpecialXP; }
  }


  // Use this for initialization
  void Start () {
    CreateAbilitiesList();
    UpdatePlayerLevel();
  }

  private void CreateAbilitiesList()
  {
    // The order must match the index comments on abilities, because UpdatePlayerXP addresses the
    // entries as 0, 1 and 2.
    abilities = new List<Ability>() { 
      new Ability(GameManager.Instance.player1, Privador.GameConsts.Enums.PlayerAbilities.Attack), 
      new Ability(GameManager.Instance.player1, Privador.GameConsts.Enums.PlayerAbilities.Health), 
      new Ability(GameManager.Instance.player1, Privador.GameConsts.Enums.PlayerAbilities.Special) 
    };
  }
	
	// Update is called once per frame
	void Update () {
		
	}
  
  public void AddAttackXP(int val)
  {
    // The three counters are only ever added to in this class; UpdatePlayerXP passes their current
    // totals on.
    _currnetFightAttackXP += val;
  }

  public void AddHealthXP(int val)
  {
    _currentFightHealthXP += val;
  }

  public void AddSpecialXP(int val)
  {
    _currentFightSpecialXP += val;
  }

  public void UpdatePlayerLevel()
  {
    float playerLevel = 0;
    foreach (var ability in abilities)
    {
      playerLevel += ability.LevelsAquired;
    }
    // The mean is floored: levels 3, 4 and 4 give 11 / 3 = 3.67, which is shown and saved as 3.
    playerLevel = playerLevel / abilities.Count;
    int playerLevelInt = Mathf.FloorToInt(playerLevel);

    if (AbilityGroupUI.Instance)
    {
      AbilityGroupUI.Instance.SetPlayerLevel(playerLevelInt);
    }
    PlayerXPSaveSystem.Instance.SetPlayerLevel(GameManager.Instance.player1, playerLevelInt);
  }

  public void UpdatePlayerXP()
  {
    // Rebuilds the list when this runs before Start has created it.
    if (abilities == null || abilities.Count == 0)
    {
      CreateAbilitiesList();
    }

    StartCoroutine(abilities[0].AddXP(CurrnetFightAttackXP));
    StartCoroutine(abilities[1].AddXP(CurrentFightHealthXP));
    StartCoroutine(abilities[2].AddXP(CurrentFightSpecialXP));
  }
}
