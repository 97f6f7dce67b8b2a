/*
 * Options for opening the inventory panel: the source that triggered it and whether the animation
 * is immediate.
 */
namespace BoardKings.GUI.InventoryPanel.Data
{
	public class InventoryPanelTriggerData
	{
		public OpenInventorySourceType Trigger { get; set; }
		public bool ImmediateAnimation { get; set; }
	}
}
