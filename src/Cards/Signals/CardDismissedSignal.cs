/*
 * Strange signal without arguments; listeners are called with no payload.
 */
using strange.extensions.signal.impl;


namespace BoardKings.Cards.Signals
{
    public class CardDismissedSignal : Signal
    { }
}
