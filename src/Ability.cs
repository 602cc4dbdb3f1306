/*
 * Tracks one player's level and XP in one ability, loaded from and saved to PlayerXPSaveSystem.
 * The constructor reads the saved level, current XP and cost of the next level, and pushes them to
 * AbilityGroupUI. AddXP is a coroutine that moves XP toward the new total a step per frame. Each
 * time the bar fills it levels up, doubles the cost, and triggers achievements and a player level
 * refresh. It saves once the animation ends. The UI and PlayerXPSystem are both optional and
 * skipped when absent.
 */
using UnityEngine;
using System.Collections;
using System;
using static Privador.GameConsts;
using static Privador.GameConsts.Enums;

[System.Serializable]
public class Ability
{
    private Players _player;
    private PlayerAbilities _abilityType;
    private int _levelsAquired;
    private int _currentXPValue;
    /// <summary>
    /// Default only; InitializeAbilityData replaces it with the saved cost, and each level-up
    /// multiplies it by _xpMultiplier, so from 200 it goes to 400, then 800.
    /// </summary>
    private int _xpRequiredToAchiveNextLevel = 200;
    private int _xpMultiplier = 2;

    /// <summary>
    /// Leveling stops here; once it is reached, XP is held equal to the cost so the bar shows full.
    /// </summary>
    private int _maxAbilityLevel = 10;


    public Ability(Players player, PlayerAbilities abilityType)
    {
        _player = player;
        _abilityType = abilityType;

        InitializeAbilityData();
    }

    public Players Player { get { return _player; } }
    public PlayerAbilities AbilityType { get { return _abilityType; } }
    public int LevelsAquired { get { return _levelsAquired; } }

    void InitializeAbilityData()
    {
        // The saved values arrive as strings in the order level, current XP, cost of the next
        // level; Convert.ToInt32 throws on text that is not a whole number.
        string[] abilityVals = SingleTon<PlayerXPSaveSystem>.Instance.GetAbilityVals(_player, _abilityType);

        _levelsAquired = Convert.ToInt32(abilityVals[0]);
        _currentXPValue = Convert.ToInt32(abilityVals[1]);
        _xpRequiredToAchiveNextLevel = Convert.ToInt32(abilityVals[2]);

        if (AbilityGroupUI.Instance)
        {
            AbilityGroupUI.Instance.UpdateAbilities(_abilityType, _levelsAquired, _currentXPValue, _xpRequiredToAchiveNextLevel);
        }
    }

    public IEnumerator AddXP(int xp)
    {
        // Target the animation moves toward; it is lowered at each level-up so it stays measured
        // against the new, emptied bar.
        int temp = _currentXPValue + xp;

        if (_levelsAquired >= _maxAbilityLevel)
        {
            if (AbilityGroupUI.Instance)
            {
                AbilityGroupUI.Instance.UpdateAbilities(_abilityType, _levelsAquired, _currentXPValue, _xpRequiredToAchiveNextLevel);
            }
            if (SingleTon<PlayerXPSystem>.Instance != null)
            {
                SingleTon<PlayerXPSystem>.Instance.UpdatePlayerLevel();
            }
            yield return null;
        }
        while (_currentXPValue != temp)
        {
            // Each pass moves 2.5% of the level's cost toward the target. With cost 200 the step
            // is 5, so 30 XP fills over 6 frames. Floor keeps the value whole.
            _currentXPValue = (int)Mathf.Floor(Mathf.MoveTowards(_currentXPValue, temp, _xpRequiredToAchiveNextLevel * 0.025f));

            if (_currentXPValue >= _xpRequiredToAchiveNextLevel)
            {
                if (_levelsAquired < _maxAbilityLevel)
                {
                    _levelsAquired++;
                    // Runs after the increment, so the achievement check sees the level just
                    // reached.
                    UpdateAvhievements();
                }
                if (_levelsAquired < _maxAbilityLevel)
                {
                    // Subtracting the level's cost from the target and the value carries leftover
                    // XP into the next level; with cost 200, 178 plus 30 ends at 8 of 400.
                    temp -= _xpRequiredToAchiveNextLevel;
                    _currentXPValue -= _xpRequiredToAchiveNextLevel;
                    _xpRequiredToAchiveNextLevel *= _xpMultiplier;
                }
                else
                {
                    // At the last level the surplus is dropped and both value and target are
                    // pinned to the cost, which also ends the loop.
                    _currentXPValue = _xpRequiredToAchiveNextLevel;
                    temp = _xpRequiredToAchiveNextLevel;
                }

                if (SingleTon<PlayerXPSystem>.Instance != null)
                {
                    SingleTon<PlayerXPSystem>.Instance.UpdatePlayerLevel();
                }
            }
            if (AbilityGroupUI.Instance)
            {
                AbilityGroupUI.Instance.UpdateAbilities(_abilityType, _levelsAquired, _currentXPValue, _xpRequiredToAchiveNextLevel);
            }
            // Yielding once per pass lets the UI redraw each step.
            yield return null;
        }
        // Saved only when the animation finishes, so a coroutine stopped early leaves the saved
        // values unchanged.
        SingleTon<PlayerXPSaveSystem>.Instance.SetAbilityVal(_player, _abilityType, _levelsAquired, _currentXPValue, _xpRequiredToAchiveNextLevel);
    }

    /// <summary>
    /// Maps player, ability and the newly reached level to an achievement name; combinations not
    /// listed do nothing. The names must match keys AchievementTracker loaded, or tracking silently
    /// does nothing.
    /// </summary>
    void UpdateAvhievements()
    {
        switch (_player)
        {
            case Players.Akira:
                switch (_abilityType)
                {
                    case PlayerAbilities.Attack:
                        switch (_levelsAquired)
                        {
                            case 1: SingleTon<AchievementTracker>.Instance.TrackAchievement("Moving Up", false); break;
                            case 7: SingleTon<AchievementTracker>.Instance.TrackAchievement("Big League", false); break;
                            default: break;
                        }
                        break;
                    case PlayerAbilities.Health:
                        switch (_levelsAquired)
                        {
                            case 5: SingleTon<AchievementTracker>.Instance.TrackAchievement("Street fighter", false); break;
                            default: break;
                        }
                        break;
                    case PlayerAbilities.Special:
                        switch (_levelsAquired)
                        {
                            case 3: SingleTon<AchievementTracker>.Instance.TrackAchievement("Prepared", false); break;
                            case 9: SingleTon<AchievementTracker>.Instance.TrackAchievement("Killer", false); break;
                            default: break;
                        }
                        break;
                    default: break;
                }
                break;
            case Players.Johny:
                switch (_abilityType)
                {
                    case PlayerAbilities.Attack:
                        switch (_levelsAquired)
                        {
                            case 4: SingleTon<AchievementTracker>.Instance.TrackAchievement("Ready", false); break;
                            case 10: SingleTon<AchievementTracker>.Instance.TrackAchievement("Monster", false); break;
                            default: break;
                        }
                        break;
                    case PlayerAbilities.Health:
                        switch (_levelsAquired)
                        {
                            case 2: SingleTon<AchievementTracker>.Instance.TrackAchievement("Moved Up", false); break;
                            case 8: SingleTon<AchievementTracker>.Instance.TrackAchievement("Pro", false); break;
                            default: break;
                        }
                        break;
                    case PlayerAbilities.Special:
                        switch (_levelsAquired)
                        {
                            case 6: SingleTon<AchievementTracker>.Instance.TrackAchievement("Street Champion", false); break;
                            default: break;
                        }
                        break;
                    default: break;
                }
                break;
            default: break;
        }
    }
}
