/*
 * Strange signal that hands a BKResource payload to its listeners.
 */
using BoardKings.Economy;
using strange.extensions.signal.impl;

namespace BoardKings.Player.Remote.Signals
{
    public class ModifyCurrentBoardOwnerResourcesSignal : Signal<BKResource>
    {
        
    }
}
