/*
 * Awake sets up one looping source on this object at volume 0.8. Each frame, Update copies
 * AudioManager's music mute flag onto it and restarts playback whenever it has stopped.
 */
using UnityEngine;

/// <summary>
/// Manages level audio sources having background music
/// </summary>
public class LevelAudio : MonoBehaviour
{
    #region Audio Clip
    public AudioClip m_BGMusic; // Background music
    #endregion //------ Audio Clip

    private AudioSource _bgSource;

    void Awake()
    {
        AssignAudioSources();
    }

    private void AssignAudioSources()
    {
        _bgSource = transform.GetOrAddComponent<AudioSource>();
        _bgSource.clip = m_BGMusic;
        _bgSource.volume = .8f;
        
        _bgSource.loop = true;
    }

    void Update()
    {
        _bgSource.mute = AudioManager.Instance.MuteMusic;
        if (!_bgSource.isPlaying)
            _bgSource.Play();
    }
}
