/*
 * Keeps one persistent instance that owns a list of timers, each tied to an object. StartTimer
 * creates and starts a timer, Update drops a stopped or finished one and ticks the rest, and
 * GetTimeLeft reads one by its object.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Privador.UI {
    public class UIHelper : MonoBehaviour
    {
        private static UIHelper _instance = null;
        public List<SimpleTimer> timers = new List<SimpleTimer>();

        public static UIHelper Instance
        {
            get { return _instance; }
        }

        private void Awake()
        {
            if (_instance == null)
            {
                _instance = this;
            }
            else if (_instance != this)
            {
                // A second instance destroys its own object, so the first one stays as Instance.
                Destroy(gameObject);
            }

            DontDestroyOnLoad(gameObject);
        }

        private void Update()
        {
            if (timers.Count > 0)
            {
                RemoveFinishedTimers();
                UpdateTimers();
            }
        }

        void UpdateTimers()
        {
            foreach (SimpleTimer timer in timers)
            {
                timer.Update();
            }
        }

        void RemoveFinishedTimers()
        {
            foreach (SimpleTimer timer in timers)
            {
                if (timer.IsStopped() || timer.IsFinished())
                {
                    timers.Remove(timer);
                    // Stops after one removal, because removing from a list while enumerating it
                    // throws. Any other finished timers are dropped on later frames.
                    break;
                }
            }
        }

        public void StartTimer(float time, Object obj)
        {
            SimpleTimer newTimer = new SimpleTimer(time, obj);
            newTimer.StartTimer();

            if (!timers.Contains(newTimer))
            {
                timers.Add(newTimer);
            }
        }

        public float GetTimeLeft(Object obj)
        {
            foreach (SimpleTimer timer in timers)
            {
                if (timer.AssosiatedObj == obj)
                {
                    return timer.GetTimeLeft();
                }
            }
            // Also returned when no timer matches, so an unknown object reads the same as an
            // expired one.
            return 0f;
        }
    }
}
