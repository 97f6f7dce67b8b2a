/*
 * Signal that starts the steal flow, carrying a byte array payload.
 */
using strange.extensions.signal.impl;

namespace BoardKings.Steal.Signals
{
    public class StartStealFlowSignal : Signal<byte[]>
    {
        public StartStealFlowSignal()
        {
        }
    }
}
