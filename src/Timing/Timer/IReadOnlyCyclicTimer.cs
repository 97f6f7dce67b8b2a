/*
 * Read-only view of a repeating timer: time to next tick, since last tick, and cycles since base.
 */
using System;

namespace BoardKings.Timing.Timer
{
    public interface IReadOnlyCyclicTimer
    {
        TimeSpan TimeToNextTick { get; }
        TimeSpan TimeSinceLastTick { get; }
        int CyclesSinceBase { get; }
    }
}
