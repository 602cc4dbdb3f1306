// Stand-in for UnityEngine's AudioSource and AudioClip (engine not available here): no sound; a source counts as playing for its clip's length (divided by pitch) in unscaled time since Play.
namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        int _samples;
        int _channels = 1;
        int _frequency = 44100;

        AudioClip()
        {
            name = "";
        }

        public float length { get { return _frequency > 0 ? (float)_samples / _frequency : 0f; } }
        public int samples { get { return _samples; } }
        public int channels { get { return _channels; } }
        public int frequency { get { return _frequency; } }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            AudioClip c = new AudioClip();
            c.name = name;
            c._samples = Mathf.Max(0, lengthSamples);
            c._channels = channels;
            c._frequency = frequency;
            return c;
        }
    }

    public class AudioSource : Behaviour
    {
        AudioClip _clip;
        float _volume = 1f;
        float _pitch = 1f;
        bool _mute;
        bool _loop;
        bool _playOnAwake = true;
        float _minDistance = 1f;
        float _maxDistance = 500f;
        bool _playing;
        bool _paused;
        float _startTime;
        float _pausedAt;
        float _oneShotEnd = float.NegativeInfinity;

        public AudioClip clip { get { return _clip; } set { _clip = value; } }
        public float volume { get { return _volume; } set { _volume = Mathf.Clamp01(value); } }
        public float pitch { get { return _pitch; } set { _pitch = value; } }
        public bool mute { get { return _mute; } set { _mute = value; } }
        public bool loop { get { return _loop; } set { _loop = value; } }
        public bool playOnAwake { get { return _playOnAwake; } set { _playOnAwake = value; } }
        public float minDistance { get { return _minDistance; } set { _minDistance = value; } }
        public float maxDistance { get { return _maxDistance; } set { _maxDistance = value; } }

        bool Live { get { return this != null && enabled && gameObject.activeInHierarchy; } }

        float Duration
        {
            get { return _clip == null ? 0f : _clip.length / Mathf.Max(1e-4f, Mathf.Abs(_pitch)); }
        }

        public bool isPlaying
        {
            get
            {
                if (!Live)
                {
                    return false;
                }
                if (Time.unscaledTime < _oneShotEnd)
                {
                    return true;
                }
                if (!_playing || _paused || _clip == null)
                {
                    return false;
                }
                return _loop || Time.unscaledTime - _startTime < Duration;
            }
        }

        public float time
        {
            get
            {
                if (!_playing || _clip == null || Duration <= 0f)
                {
                    return 0f;
                }
                float t = (_paused ? _pausedAt : Time.unscaledTime) - _startTime;
                return _loop ? t % Duration * Mathf.Abs(_pitch) : Mathf.Min(t, Duration) * Mathf.Abs(_pitch);
            }
        }

        // Like Unity: an enabled source with playOnAwake and a clip starts playing; disabling stops it.
        internal override void EngineEnable()
        {
            if (_playOnAwake && _clip != null)
            {
                Play();
            }
        }

        internal override void EngineDisable()
        {
            Stop();
        }

        public void Play()
        {
            if (!Live)
            {
                Debug.LogWarning("Can not play a disabled audio source");
                return;
            }
            _playing = true;
            _paused = false;
            _startTime = Time.unscaledTime;
        }

        public void Stop()
        {
            _playing = false;
            _paused = false;
            _oneShotEnd = float.NegativeInfinity;
        }

        public void Pause()
        {
            if (_playing && !_paused)
            {
                _paused = true;
                _pausedAt = Time.unscaledTime;
            }
        }

        public void UnPause()
        {
            if (_paused)
            {
                _paused = false;
                _startTime += Time.unscaledTime - _pausedAt;
            }
        }

        public void PlayOneShot(AudioClip clip, float volumeScale = 1f)
        {
            if (clip == null || !Live)
            {
                return;
            }
            float end = Time.unscaledTime + clip.length / Mathf.Max(1e-4f, Mathf.Abs(_pitch));
            _oneShotEnd = Mathf.Max(_oneShotEnd, end);
        }
    }
}
