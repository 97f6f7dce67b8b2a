/*
 * Strange signal with no payload; dispatching it calls its added listeners.
 */
using strange.extensions.signal.impl;


namespace BoardKings.Cards.Signals
{
    public class HideCardAnimationFinished : Signal
    { }
}
