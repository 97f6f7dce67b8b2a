/*
 * Parameterless Strange signal; listeners take no arguments and receive no data.
 */
using strange.extensions.signal.impl;


namespace BoardKings.Cards.Signals
{
    public class HideCardGodRaysEffectSignal : Signal
    { }
}
