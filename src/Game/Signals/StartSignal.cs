/*
 * Payload-free Strange signal with no members of its own.
 */
using strange.extensions.signal.impl;

namespace BoardKings.Game.Signals
{
    public class StartSignal : Signal
    {
    }
}
