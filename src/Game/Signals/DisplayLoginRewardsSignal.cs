/*
 * Strange signal carrying a BKResource payload; it defines no behavior.
 */
using BoardKings.Economy;
using BoardKings.Game.Communication;
using strange.extensions.signal.impl;

namespace BoardKings.Game.Signals
{
    public class DisplayLoginRewardsSignal : Signal<BKResource> { }
}
