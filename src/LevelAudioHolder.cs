/*
 * A singleton that loads its sound clips from Resources under Audio/SFX in Awake, replacing any
 * values set in the inspector. GetKickSFX and GetPunchSFX pick a random clip from their list, or
 * fall back to the default clip when the list is empty.
 */
using UnityEngine;
using System.Collections.Generic;

public class LevelAudioHolder : SingleTon<LevelAudioHolder>
{
    #region Public Fields

    public AudioClip defautAudioClip;
    public AudioClip impact;
    public AudioClip femaleGrunt;
    public AudioClip buttonClick;
    public AudioClip timerRedAudioClip;
    public List<AudioClip> punchSFXs = new List<AudioClip>();
    public List<AudioClip> kickSFXs = new List<AudioClip>();

    #endregion //------- Public Fields

    void Awake()
    {
        string sfxDirPath = "Audio/SFX/";
        // LoadAll takes every clip in the folder, and the new lists replace anything assigned in
        // the inspector.
        punchSFXs = new List<AudioClip>(Resources.LoadAll<AudioClip>(sfxDirPath + "Punches"));
        kickSFXs = new List<AudioClip>(Resources.LoadAll<AudioClip>(sfxDirPath + "Kicks"));
        // The 'as' cast leaves the field null if the clip is not found.
        defautAudioClip = Resources.Load(sfxDirPath + "Default") as AudioClip;
        buttonClick = Resources.Load(sfxDirPath + "ButtonClick") as AudioClip;
        timerRedAudioClip = Resources.Load(sfxDirPath + "Timer") as AudioClip;
        impact =Resources.Load(sfxDirPath+"impact_1") as AudioClip;
        femaleGrunt = Resources.Load(sfxDirPath+"FemaleGrunt5") as AudioClip;
    }

    #region Public Methods

    public AudioClip GetKickSFX()
    {
        if (kickSFXs.Count == 0)
            return defautAudioClip;

        // The upper bound of the int Random.Range is exclusive, so three clips give index 0, 1 or
        // 2.
        return kickSFXs[Random.Range(0, kickSFXs.Count)];
    }

    public AudioClip GetPunchSFX()
    {
        if (punchSFXs.Count == 0)
            return defautAudioClip;

        return punchSFXs[Random.Range(0, punchSFXs.Count)];
    }
    #endregion //------- Public Methods
}
