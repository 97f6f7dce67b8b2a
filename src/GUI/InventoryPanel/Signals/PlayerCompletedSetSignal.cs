/*
 * StrangeIoC signal type that carries one int payload to its listeners.
 */
namespace BoardKings.GUI.InventoryPanel.Signals
{
    using strange.extensions.signal.impl;

    public class PlayerCompletedSetSignal : Signal<int> { }
}//namespace BoardKings.GUI.InventoryPanel.Signals
