/*
 * Badge view with no members of its own beyond BaseBadgeView.
 */
using BoardKings.GUI.Base;

namespace BoardKings.Inventory {
	
	public class InventoryBadgeView : BaseBadgeView {
	}
}
