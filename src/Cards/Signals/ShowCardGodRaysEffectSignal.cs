/*
 * No-argument Strange signal; its listeners are plain parameterless callbacks.
 */
using strange.extensions.signal.impl;


namespace BoardKings.Cards.Signals
{
    public class ShowCardGodRaysEffectSignal : Signal
    { }
}
