/*
 * Payload-free Strange signal; the class adds nothing to the base Signal.
 */
using BoardKings.Building;
using BoardKings.Game.Communication;
using BoardKings.Game.StartupSequence.Commands;
using MideRel.Extensions;
using strange.extensions.signal.impl;

namespace BoardKings.Game.Signals
{
    public class LocalTimerFinishedCountingSignal : Signal
    {
        
    }
}
