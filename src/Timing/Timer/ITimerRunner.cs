/*
 * Starts timers with a callback, optional repeat, first-cycle time and timescale bypass, plus a
 * Cleanup method.
 */
using System;

namespace BoardKings.Timing.Timer
{
    public interface ITimerRunner
    {
        Timer FireTimer(float time, Action<BaseTimer> callback, bool repeating = false, float firstCycleTime = 0f, bool ignoreTimescale = false);
        void Cleanup();
    }
}
