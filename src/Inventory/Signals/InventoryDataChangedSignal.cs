/*
 * StrangeIoC signal with no payload, raised when inventory data changes.
 */
using strange.extensions.signal.impl;

namespace BoardKings.Inventory.Signals
{
    public class InventoryDataChangedSignal : Signal
    {
        
    }
}
