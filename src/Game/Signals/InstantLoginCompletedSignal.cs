/*
 * Payload-free signal; CheckStartTutorialCommand subscribes once to continue after instant login.
 */
using strange.extensions.signal.impl;

namespace BoardKings.Game.Signals
{
    public class InstantLoginCompletedSignal : Signal
    {
        
    }
}
