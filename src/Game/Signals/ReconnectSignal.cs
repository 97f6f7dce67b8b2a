/*
 * Payload-free Strange signal with no members of its own.
 */
using BoardKings.Logs;
using BoardKings.Player;
using strange.extensions.signal.impl;

namespace BoardKings.Game.Signals
{
    public class ReconnectSignal : Signal
    {
        
    }
}
