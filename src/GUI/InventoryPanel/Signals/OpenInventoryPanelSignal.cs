/*
 * StrangeIoC signal type whose single payload is an InventoryPanelTriggerData object.
 */
namespace BoardKings.GUI.InventoryPanel.Signals
{
    using BoardKings.GUI.InventoryPanel.Data;
    using strange.extensions.signal.impl;

    public class OpenInventoryPanelSignal : Signal<InventoryPanelTriggerData> { }
}//namespace BoardKings.GUI.InventoryPanel.Signals
