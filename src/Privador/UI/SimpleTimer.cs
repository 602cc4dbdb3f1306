using UnityEngine;

namespace Privador.UI {
    /// <summary>
    /// A countdown tied to an object, advanced by UIHelper each frame in unscaled time so it also
    /// runs while the game is paused.
    /// </summary>
    public class SimpleTimer
    {
        private float _time;
        private float _timeLeft;
        private bool _running;

        public Object AssosiatedObj { get; private set; }

        public SimpleTimer(float time, Object obj)
        {
            _time = time;
            _timeLeft = time;
            AssosiatedObj = obj;
        }

        public void StartTimer()
        {
            _timeLeft = _time;
            _running = true;
        }

        public void Update()
        {
            if (_running)
            {
                _timeLeft = Mathf.Max(0f, _timeLeft - Time.unscaledDeltaTime);
            }
        }

        public bool IsStopped()
        {
            return !_running;
        }

        public bool IsFinished()
        {
            return _timeLeft <= 0f;
        }

        public float GetTimeLeft()
        {
            return _timeLeft;
        }
    }
}
