/*
 * Loads a table from a JSON resource when the object wakes, mapping achievement names to service
 * IDs. Game code can then unlock or increment achievements by name through PrivadorGPGS, which
 * runs each request as a coroutine on this object.
 */
using UnityEngine;
using System.Collections.Generic;
using static Privador.GameConsts.Enums;

using SimpleJSON;
using MeldeLia;

public class AchievementTracker : SingleTon<AchievementTracker>
{
    public const string jsonFilePath = @"JSONData/Achievements";

    public Dictionary<string, string> achievemnts = new Dictionary<string, string>();

    public bool AchivementsInitialized
    {
        get
        {
            // True once at least one entry has loaded; a missing or empty resource leaves it
            // false.
            return (achievemnts.Count > 0);
        }
    }

    void Awake()
    {
        InitializeAchievemnts();
        if (AchivementsInitialized == false)
            Debug.LogError("Achievement data could not get initilized for some reasons, hence Achievements cannot be tracked...", this);
    }

    public void TrackAchievement(string achievementName, bool isIncremental)
    {
        // Unknown names are ignored without a log, unlike a known name with an empty ID.
        if (achievemnts.ContainsKey(achievementName) == false)
        {
            return;
        }

        string acheID = achievemnts[achievementName];

        if (string.IsNullOrEmpty(acheID))
        {
            Debug.LogError("Cannot Unlock achievement [" + achievementName + "] it is not available.");
            return;
        }

        PrivadorGPGS gps = PrivadorGPGS.GetInstance();
        if (gps != null)
        {
            if (isIncremental)
            {
                StartCoroutine(gps.IncrementAchievement(acheID));
            }
            else
            {
                StartCoroutine(gps.UnlockAchievement(acheID));
            }
        }
    }

    void InitializeAchievemnts()
    {
        TextAsset loadJSON = Resources.Load(jsonFilePath) as TextAsset;

        if (loadJSON && !string.IsNullOrEmpty(loadJSON.text))
        {
            var N = JSON.Parse(loadJSON.text);

            if (N.Count > 0)
            {
                for (int i = 0; i < N.Count; i++)
                {
                    // Each entry is read by position: element 1 is the name used as key, element 2
                    // the ID; a repeated name makes Dictionary.Add throw.
                    achievemnts.Add((string)(N[i][1]), (string)(N[i][2]));
                }
            }
        }
    }
}
