/*
 * Strange signal carrying no payload, dispatched and listened to without arguments.
 */
using strange.extensions.signal.impl;


namespace BoardKings.Cards.Signals
{
    public class ShowCardAnimationFinished : Signal
    { }
}
