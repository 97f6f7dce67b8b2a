/*
 * Payload-free signal that PostStealCommand dispatches when a steal finishes.
 */
using strange.extensions.signal.impl;

namespace BoardKings.Steal.Signals
{
    public class StealFlowEndedSignal : Signal
    {
        public StealFlowEndedSignal()
        {
        }
    }
}
