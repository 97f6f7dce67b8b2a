/*
 * Strange signal whose listeners each receive one CardData argument when dispatched.
 */
using strange.extensions.signal.impl;


namespace BoardKings.Cards.Signals
{
    public class ActivateCardSignal : Signal<CardData>
    { }
}
