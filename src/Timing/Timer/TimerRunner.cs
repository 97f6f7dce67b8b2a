using System;
using System.Collections.Generic;
using UnityEngine;

namespace BoardKings.Timing.Timer
{
    /// <summary>
    /// Runs the timers it fires on the frames of the object it sits on, with scaled or unscaled time as each timer asks.
    /// </summary>
    public class TimerRunner : MonoBehaviour, ITimerRunner
    {
        private readonly List<Timer> _timers = new List<Timer>();

        public Timer FireTimer(float time, Action<BaseTimer> callback, bool repeating = false, float firstCycleTime = 0f, bool ignoreTimescale = false)
        {
            var timer = new Timer(time, callback, repeating, firstCycleTime, ignoreTimescale);
            _timers.Add(timer);
            return timer;
        }

        public void Cleanup()
        {
            foreach (var timer in _timers)
            {
                timer.Stop();
            }
            _timers.Clear();
        }

        private void Update()
        {
            // Copied first: a callback may fire new timers or stop others.
            foreach (var timer in _timers.ToArray())
            {
                if (!timer.Advance(timer.IgnoreTimescale ? Time.unscaledDeltaTime : Time.deltaTime))
                {
                    _timers.Remove(timer);
                }
            }
        }
    }
}
