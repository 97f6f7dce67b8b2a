/*
 * Writable cyclic timer: adds resetting its base time to the read-only view.
 */
using System;

namespace BoardKings.Timing.Timer
{
    public interface ICyclicTimer : IReadOnlyCyclicTimer
    {
        void ResetBase(DateTime dateTime);
    }
}
