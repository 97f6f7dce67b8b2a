/*
 * Holds only a base time and a cycle length. Each property recomputes from the clock on every
 * read, so values advance without any runner, and ResetBase moves the point cycles are counted
 * from.
 */
using System;

namespace BoardKings.Timing.Timer
{
    /// <summary>
    /// A cycle timer that runs nothing: it computes its cycles from the base time and the clock whenever asked.
    /// </summary>
    public class PassiveCyclicTimer : ICyclicTimer
    {
        private readonly TimeSpan _cycleDuration;
        private DateTime _baseUtc;

        public PassiveCyclicTimer(double secondsSinceBase, double cycleDurationInSeconds)
        {
            // The one-second floor keeps the tick division and remainder below from ever using
            // zero.
            _cycleDuration = TimeSpan.FromSeconds(Math.Max(1d, cycleDurationInSeconds));
            // A negative secondsSinceBase becomes zero, so the base is never set in the future
            // here.
            _baseUtc = DateTime.UtcNow - TimeSpan.FromSeconds(Math.Max(0d, secondsSinceBase));
        }

        public void ResetBase(DateTime dateTime)
        {
            _baseUtc = dateTime;
        }

        public int CyclesSinceBase
        {
            // For example, 25 s elapsed with a 10 s cycle gives 2 cycles; TimeSinceLastTick is
            // then 5 s and TimeToNextTick is 5 s.
            get { return (int)(Elapsed.Ticks / _cycleDuration.Ticks); }
        }

        public TimeSpan TimeSinceLastTick
        {
            get { return TimeSpan.FromTicks(Elapsed.Ticks % _cycleDuration.Ticks); }
        }

        public TimeSpan TimeToNextTick
        {
            get { return _cycleDuration - TimeSinceLastTick; }
        }

        private TimeSpan Elapsed
        {
            get
            {
                var elapsed = DateTime.UtcNow - _baseUtc;
                // A future base set through ResetBase reads as zero elapsed: zero cycles and a
                // full cycle until the next tick.
                return elapsed < TimeSpan.Zero ? TimeSpan.Zero : elapsed;
            }
        }
    }
}
