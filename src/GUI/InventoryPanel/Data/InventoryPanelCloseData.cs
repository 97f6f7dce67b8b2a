/*
 * Options for closing the inventory panel: whether the user asked to close it and whether the
 * animation is immediate.
 */
namespace BoardKings.GUI.InventoryPanel.Data
{
	public class InventoryPanelCloseData
	{
		public bool UserInitiatedHide { get; set; }
		public bool ImmediateAnimation { get; set; }
	}
}
