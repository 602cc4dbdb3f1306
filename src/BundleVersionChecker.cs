/*
 * Downloads a JSON version config once at start, picks the entry for the running platform and, if
 * the server enables the check, stores its current and force-update versions. From then on, Update
 * compares the local bundle version with them each frame and sets GameManager's displayVersionType
 * to FORCE or INFO. Each exit from the download writes a status message, which OnGUI draws along
 * the top edge. On any failure the server versions stay null, so no update type is ever set.
 */
using System;
using System.Collections;
using static Privador.GameConsts;
using SimpleJSON;
using UnityEngine;
using Privador;

/// <summary>
/// Holds the local version compared against the server values; it has to parse as a float written
/// with a point.
/// </summary>
public static class CurrentBundleVersion
{

    public static readonly string version = "1.4";
}

public class BundleVersionChecker : SingleTon<BundleVersionChecker>
{
    /// <summary>
    /// Stays null until the fetch succeeds with updateCheck enabled, and Update does nothing while
    /// it is null.
    /// </summary>
    public static float? ServerCurrentVer { get; private set; }
    public static float? ServerForceUpdateVer { get; private set; }

    private string _displayString = string.Empty;

    void Start()
    {
        // The coroutine is started by its name string, so renaming GetVersionInfo means changing
        // this literal too.
        StartCoroutine("GetVersionInfo");
    }

    void Update()
    {
        if (ServerCurrentVer.HasValue)
        {
            if (ServerForceUpdateVer.HasValue)
            {
                // The version is written with a point, so it is read the same in every culture.
                float localBundleVersion = Convert.ToSingle(CurrentBundleVersion.version, System.Globalization.CultureInfo.InvariantCulture);

                // FORCE wins over INFO. With a local 1.4, force 1.5 gives FORCE, while force 1.2
                // and current 1.5 give INFO. If both are at or below 1.4, the current type is left
                // unchanged.
                if (ServerForceUpdateVer.HasValue && localBundleVersion < ServerForceUpdateVer)
                {
                    GameManager.Instance.displayVersionType = Enums.ForceUpdateType.FORCE;
                }
                else if (ServerCurrentVer.HasValue && localBundleVersion < ServerCurrentVer.Value)
                {
                    GameManager.Instance.displayVersionType = Enums.ForceUpdateType.INFO;
                }
            }
        }
    }

    void OnGUI()
    {
        if (!string.IsNullOrEmpty(_displayString))
            GUI.Label(new Rect(10, 10, Screen.width, 30), _displayString + " UPDATE TYPE : " + GameManager.Instance.displayVersionType);
    }

    #region Private Methods
    IEnumerator GetVersionInfo()
    {
        WWW www = new WWW("http://games.example/game/config.json");

        // Waits here until the download has finished or failed.
        yield return www;

        if (!string.IsNullOrEmpty(www.error))
        {
            _displayString = "Problem accessing Version control link Error : " + www.error;
            yield break;
        }

        string responce = www.text;

        if (string.IsNullOrEmpty(responce))
        {
            _displayString = "Responce to version check is empty";
            yield break;
        }

        JSONNode versionData = JSON.Parse(responce);
        // A result with no entries counts as an error, whether parsing failed or the object is
        // empty.
        if (versionData.Count <= 0)
        {
            _displayString = "Error while parsing JSON file may be syntex error in file.";
            yield break;
        }

        // Reads the path config[platform]["buildVersion"].
        JSONNode platformSpecificData = versionData[PlatformName]["buildVersion"];

        if (platformSpecificData.Count <= 0)
        {
            _displayString = "Error while getting Platform specific version info, may be the platform is not there or check the string properly.";
            yield break;
        }

        // updateCheck is read as an int: any nonzero value enables the check, and 0 disables it.
        bool checkVersion = Convert.ToBoolean(platformSpecificData["updateCheck"].AsInt);
        if (!checkVersion)
        {
            _displayString = "Version check is not enabled in server..";
            yield break;
        }

        // Both versions are set together, and only after every check above has passed.
        ServerCurrentVer = platformSpecificData["curVersion"].AsFloat;
        ServerForceUpdateVer = platformSpecificData["forceUpdateVersion"].AsFloat;
        _displayString = "Fetched versions from Server, ServerCurrVer : " + ServerCurrentVer + ", ServerForceUpdateVer : " + ServerForceUpdateVer;
        yield return null;
    }

    /// <summary>
    /// Every platform other than iOS, the editor included, reads the android entry.
    /// </summary>
    private string PlatformName
    {
        get
        {
            switch (Application.platform)
            {
                case RuntimePlatform.Android:
                    return "android";
                case RuntimePlatform.IPhonePlayer:
                    return "ios";
                default:
                    return "android";
            }
        }
    }
    #endregion //----- Private Methods
}
