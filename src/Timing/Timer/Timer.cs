using System;

namespace BoardKings.Timing.Timer
{
    /// <summary>
    /// A timer started by ITimerRunner.FireTimer: it waits its first cycle, then each period when
    /// repeating, and on every tick calls its callback and TimerTickOccured until stopped. The
    /// runner moves it on with Advance, passing unscaled time when IgnoreTimescale is set. Ticks
    /// are counted as cycles since the base until ResetCycleCount or ResetBase.
    /// </summary>
    public class Timer : BaseTimer, ICyclicTimer
    {
        private readonly float _period;
        private readonly Action<BaseTimer> _callback;
        private readonly bool _repeating;
        private float _timeToNextTick;

        public event Action TimerTickOccured;

        public bool IgnoreTimescale { get; private set; }
        public bool IsRunning { get; private set; }

        public TimeSpan TimeToNextTick
        {
            get { return TimeSpan.FromSeconds(Math.Max(0f, _timeToNextTick)); }
        }

        public TimeSpan TimeSinceLastTick
        {
            get { return TimeSpan.FromSeconds(Math.Max(0f, _period - _timeToNextTick)); }
        }

        public int CyclesSinceBase { get; private set; }

        public Timer(float time, Action<BaseTimer> callback, bool repeating = false, float firstCycleTime = 0f, bool ignoreTimescale = false)
        {
            _period = time;
            _callback = callback;
            _repeating = repeating;
            IgnoreTimescale = ignoreTimescale;
            _timeToNextTick = firstCycleTime > 0f ? firstCycleTime : time;
            IsRunning = true;
        }

        /// <summary>
        /// Returns false once the timer has stopped, so the runner can drop it.
        /// </summary>
        public bool Advance(float deltaTime)
        {
            if (!IsRunning)
            {
                return false;
            }

            _timeToNextTick -= deltaTime;
            while (IsRunning && _timeToNextTick <= 0f)
            {
                if (!_repeating)
                {
                    IsRunning = false;
                }
                // A period of zero ticks once per Advance.
                _timeToNextTick = _period > 0f ? _timeToNextTick + _period : 0f;
                CyclesSinceBase++;

                if (_callback != null)
                {
                    _callback(this);
                }
                if (TimerTickOccured != null)
                {
                    TimerTickOccured();
                }
                if (_period <= 0f)
                {
                    break;
                }
            }
            return IsRunning;
        }

        public void Stop()
        {
            IsRunning = false;
        }

        public void ResetCycleCount()
        {
            CyclesSinceBase = 0;
        }

        /// <summary>
        /// Cycles are counted again from the given UTC time: the next tick comes one period after
        /// it.
        /// </summary>
        public void ResetBase(DateTime dateTime)
        {
            CyclesSinceBase = 0;
            _timeToNextTick = _period - (float)(DateTime.UtcNow - dateTime).TotalSeconds;
        }
    }
}
