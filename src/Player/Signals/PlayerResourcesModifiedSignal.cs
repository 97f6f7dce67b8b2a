/*
 * Strange signal that delivers a BKResource payload to each listener.
 */
using BoardKings.Economy;
using strange.extensions.signal.impl;

namespace BoardKings.Player.Signals
{
    public class PlayerResourcesModifiedSignal : Signal<BKResource>
    {
        
    }
}
