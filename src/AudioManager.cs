/*
 * Plays sound effects on emitter transforms and fades AudioSource volumes, under two mute flags
 * that Awake loads from SaveManager and that keys M and S toggle. Play spawns a temporary child
 * object named "Audio" plus the clip name for each one-shot sound. That name is how Play and
 * IsClipPlaying recognise a sound that is still playing. PlayContinuously and StopAudioClip
 * instead work on an AudioSource on the emitter itself. Fades run as coroutines on this manager,
 * so they stop if its object is deactivated.
 */
using UnityEngine;
using System.Collections;
using Privador;

public class AudioManager : SingleTon<AudioManager>
{
    public bool MuteMusic { get; set; }
    public bool MuteSFX { get; set; }

    void Awake()
    {
        DoNotDestroyOnLoad = true;

        // A missing key leaves the flag at its default of false.
        if (SaveManager.HasKey("MuteMusic"))
        {
            MuteMusic = SaveManager.GetBool("MuteMusic");
        }

        if(SaveManager.HasKey("MuteSFX"))
        {
            MuteSFX = SaveManager.GetBool("MuteSFX");
        }
    }

    void Update()
    {
        // Because of the else, pressing M and S in the same frame toggles only the music flag; a
        // changed MuteSFX reaches sources only when a later Play or PlayContinuously call sets
        // their mute.
        if (Input.GetKeyDown(KeyCode.M))
        {
            MuteMusic = !MuteMusic;
        }
        else if (Input.GetKeyDown(KeyCode.S))
        {
            MuteSFX = !MuteSFX;
        }
    }

    #region Audio Clip Functions

    public AudioSource Play(AudioClip clip, Transform emitor)
    {
        return Play(clip, emitor, 1.0f, 1.0f, false);
    }

    public AudioSource Play(AudioClip clip, Transform emitor, float vol)
    {
        return Play(clip, emitor, vol, 1.0f, false);
    }

    public AudioSource Play(AudioClip clip, Transform emitor, bool allowMultiple)
    {
        return Play(clip, emitor, 1.0f, 1.0f, allowMultiple);
    }

    public AudioSource Play(AudioClip clip, Transform emitor, float vol, float pitch, bool allowMultiple)
    {
        if (clip == null)
        {
            Debug.LogWarning("Audio Clip is empty but trying to call Play fun from " + emitor.name, emitor);
            return null;
        }

        // A child with this name means the clip is still playing on this emitter. That child only
        // gets the current SFX mute, and unless allowMultiple is set, no second copy starts and
        // the caller gets null.
        Transform t = emitor.FindChild("Audio" + clip.name);

        if (t != null)
        {
            t.GetComponent<AudioSource>().mute = MuteSFX;

            if (!allowMultiple)
                return null;
        }

        GameObject obj = new GameObject("Audio" + clip.name);
        obj.transform.position = emitor.transform.position;
        // Parenting keeps the sound moving with the emitter, and destroying the object after
        // clip.length seconds also removes the name that marks the clip as playing.
        obj.transform.parent = emitor;
        AudioSource audio = GlobalHelper.GetOrAddComponent<AudioSource>(obj.transform);
        audio.mute = MuteSFX;
        audio.clip = clip;
        audio.volume = vol;
        audio.pitch = pitch;
        audio.minDistance = 5f;
        audio.Play();
        Destroy(obj, clip.length);

        return audio;
    }

    public bool IsClipPlaying(AudioClip clip)
    {
        // GameObject.Find searches all active objects in the scene, so this is true if any emitter
        // has such a child from Play; loops from PlayContinuously create no such child.
        var audio = GameObject.Find("Audio" + clip.name);

        if (audio != null)
        {
            return true;
        }

        return false;
    }

    public AudioSource PlayContinuously(AudioClip clip, Transform emitor)
    {
        AudioSource audio = GlobalHelper.GetOrAddComponent<AudioSource>(emitor);

        // A source that is already playing keeps its clip even if a different one is passed; only
        // its mute is refreshed.
        if (audio.isPlaying)
        {
            audio.mute = MuteSFX;
            return audio;
        }

        audio.clip = clip;
        audio.loop = true;
        audio.mute = MuteSFX;
        audio.minDistance = 3f;
        audio.Play();

        return audio;
    }

    public void StopAudioClip(AudioClip clip, Transform emitor)
    {
        AudioSource audio = emitor.GetComponent<AudioSource>();

        if (audio != null && audio.isPlaying)
        {
            audio.Stop();
            // Removing the component makes the next PlayContinuously on this emitter add a fresh
            // source.
            Destroy(audio);
        }
    }

    public void FadeToAudioSource(AudioSource from, AudioSource to)
    {
        FadeToAudioSource(from, to, 0.8f);
    }

    public void FadeToAudioSource(AudioSource from, AudioSource to, float fadeDuration)
    {
        StartCoroutine(VolumeFading(from, 0.0f, fadeDuration));
        StartCoroutine(VolumeFading(to, 1.0f, fadeDuration));
    }

    public void FadeVolume(AudioSource source, float toVolume, float duration)
    {
        StartCoroutine(VolumeFading(source, toVolume, duration));
    }

    public void FadeToClip(AudioSource source, AudioClip toClip, float fadeDuration)
    {
        StartCoroutine(FadeToAudioClip(source, toClip, fadeDuration));
    }

    IEnumerator FadeToAudioClip(AudioSource source, AudioClip toClip, float fadeDuration)
    {
        // Half the time fades out and half fades in. For 1 second that is 0.5 s down to silence,
        // then the clip is swapped and restarted, then 0.5 s back up to full volume.
        float duration = fadeDuration * 0.5f;
        yield return StartCoroutine(VolumeFading(source, 0.0f, duration));

        source.clip = toClip;
        source.Play();

        yield return StartCoroutine(VolumeFading(source, 1.0f, duration));
    }

    IEnumerator VolumeFading(AudioSource source, float toVolume, float fadeDuration)
    {

        if (source != null)
        {
            float temp = 0.0f;
            float startVol = source.volume;
            // Progress grows by deltaTime / fadeDuration each frame, so 0.8 s at 60 fps gives
            // about 0.021 per frame over about 48 frames. Mathf.Lerp clamps progress above 1, and
            // the final assignment lands exactly on the target.
            float rate = 1.0f / fadeDuration;

            while (temp < 1.0f)
            {
                temp += Time.deltaTime * rate;
                source.volume = Mathf.Lerp(startVol, toVolume, temp);
                yield return null;
            }

            source.volume = toVolume;
        }
    }
    #endregion
}
