/*
 * Strange signal carrying a FullStateServerResponse; it defines no behavior.
 */
using BoardKings.Game.Communication;
using strange.extensions.signal.impl;

namespace BoardKings.Game.Signals
{
    public class FullStateUpdateSignal : Signal<FullStateServerResponse> { }
}
