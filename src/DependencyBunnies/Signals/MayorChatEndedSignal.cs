/*
 * Strange signal with no payload, so listeners take no arguments.
 */
using strange.extensions.signal.impl;

namespace BoardKings.DependencyBunnies.Signals
{
    public class MayorChatEndedSignal : Signal
    {
    }
}
