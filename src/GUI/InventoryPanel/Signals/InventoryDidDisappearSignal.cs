/*
 * StrangeIoC signal type with no payload; listeners bind to it by type.
 */
namespace BoardKings.GUI.InventoryPanel.Signals
{
    using strange.extensions.signal.impl;

    public class InventoryDidDisappearSignal : Signal { }
}//namespace BoardKings.GUI.InventoryPanel.Signals
