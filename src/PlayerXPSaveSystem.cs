/*
 * Persists each fighter's player level and three ability triples through SaveManager, as one
 * '@'-separated string per fighter, and creates default strings on first access. Readers call
 * SplitMainString and pick an entry by index: 0 for the level, and 1 to 3 for attack, health and
 * special. Writers rebuild the whole string through SavePlayerData, so every change reads,
 * modifies and rewrites that fighter's entire key.
 */
using UnityEngine;
using Privador;
using static Privador.GameConsts;

public class PlayerXPSaveSystem : SingleTon<PlayerXPSaveSystem>
{
    /*
        string key format:
        ("level@attack-levels_curr-xp_xp-required@health-levels_curr-xp_xp-required@special-levels_curr-xp_xp-required)
    */
    public void InitializeSaveData()
    {
        // Only missing keys are written, so existing progress is kept. These key names must stay
        // identical to the ones in GetPrefName.
        if (!SaveManager.HasKey("AkiraAbilities"))
        {
            SaveManager.SetString("AkiraAbilities", "00@00_0_200@00_0_200@00_0_200");
        }
        if (!SaveManager.HasKey("JohnyAbilities"))
        {
            SaveManager.SetString("JohnyAbilities", "00@00_0_200@00_0_200@00_0_200");
        }
        if (!SaveManager.HasKey("IsMailAbilities"))
        {
            SaveManager.SetString("IsMailAbilities", "01@01_0_400@01_0_400@01_0_400");
        }
        if (!SaveManager.HasKey("GanpatAbilities"))
        {
            SaveManager.SetString("GanpatAbilities", "06@06_0_12800@06_0_12800@06_0_12800");
        }
        if (!SaveManager.HasKey("GhodpadeAbilities"))
        {
            SaveManager.SetString("GhodpadeAbilities", "08@08_0_51200@08_0_51200@08_0_51200");
        }
    }//InitializeSaveData

    //getters
    public string[] GetAbilityVals(Enums.Players player, Enums.PlayerAbilities abiltyType)
    {
        int index = GetAbilityIndex(abiltyType);
        // Example: for "06@06_0_12800@06_0_12800@06_0_12800" and Health, index 2 selects
        // "06_0_12800", which splits into "06", "0" and "12800".
        return SplitMainString(player)[index].Split('_');
    }

    /// <summary>
    /// Return ability level.
    /// </summary>
    public int GetAbilityLevel(Enums.Players player, Enums.PlayerAbilities ability)
    {
        return System.Convert.ToInt32(GetAbilityVals(player, ability)[0]);
    }

    //setters
    public void SetAbilityVal(Enums.Players player, Enums.PlayerAbilities abilityType, int abilityLevel, int currVal, int xpRequired)
    {
        int index = GetAbilityIndex(abilityType);
        string[] data = SplitMainString(player);
        // Only the chosen ability's entry is replaced; the level and the other two triples are
        // written back unchanged.
        data[index] = (BuildAbilityString(abilityLevel, currVal, xpRequired));
        SavePlayerData(player, data);
    }

    public string GetPlayerLevel(Enums.Players player)
    {
        // Returns the stored text, not a number; SetPlayerLevel stores it zero-padded.
        return SplitMainString(player)[0];
    }

    public void SetPlayerLevel(Enums.Players player, int level)
    {
        string[] data = SplitMainString(player);
        // "00" pads to at least two digits, so 5 becomes "05" while 123 stays "123".
        data[0] = level.ToString("00");
        SavePlayerData(player, data);
    }
    //savers
    void SavePlayerData(Enums.Players player, string[] data)
    {
        // An array shorter than four entries is logged and nothing is saved; any entries after the
        // fourth are dropped.
        if (data.Length < 4)
        {
            Debug.Log("Insufficiat string array length");
            return;
        }
        SavePlayerData(player, data[0], data[1], data[2], data[3]);
    }

    void SavePlayerData(Enums.Players player, string level, string attackAbilityVals, string healthAbilityVals, string specialAbilityVals)
    {
        string prefName = GetPrefName(player);
        string mainString = level + "@" + attackAbilityVals + "@" + healthAbilityVals + "@" + specialAbilityVals;
        SaveManager.SetString(prefName, mainString);
    }

    //utils
    /// <summary>
    /// Build ability string in format levelsAquired_currentVal_xpToReachNextLevel.
    /// </summary>
    string BuildAbilityString(int levelsAquired, int currentVal, int xpToReachNextLevel)
    {
        // Example: (3, 150, 800) gives "03_150_800"; only the level is padded.
        return levelsAquired.ToString("00") + "_" + currentVal.ToString() + "_" + xpToReachNextLevel.ToString();
    }

    string[] SplitMainString(Enums.Players player)
    {
        string prefName = GetPrefName(player);
        // Reading a fighter that has no saved key first writes defaults for every missing fighter.
        if (!SaveManager.HasKey(prefName))
        {
            InitializeSaveData();
        }
        return SaveManager.GetString(prefName).Split('@');
    }

    static string GetPrefName(Enums.Players player)
    {
        // A player value with no case leaves the empty name.
        string prefName = string.Empty;
        switch (player)
        {
            case Enums.Players.Akira: prefName = "AkiraAbilities"; break;
            case Enums.Players.Johny: prefName = "JohnyAbilities"; break;
            case Enums.Players.Ismail: prefName = "IsMailAbilities"; break;
            case Enums.Players.Ganpat: prefName = "GanpatAbilities"; break;
            case Enums.Players.Ghodpade: prefName = "GhodpadeAbilities"; break;
        }
        return prefName;
    }

    int GetAbilityIndex(Enums.PlayerAbilities abiltyType)
    {
        // An ability value with no case keeps index 0, which selects the player-level entry
        // instead of a triple.
        int index = 0;
        switch (abiltyType)
        {
            case Enums.PlayerAbilities.Attack: index = 1; break;
            case Enums.PlayerAbilities.Health: index = 2; break;
            case Enums.PlayerAbilities.Special: index = 3; break;
        }
        return index;
    }
}
