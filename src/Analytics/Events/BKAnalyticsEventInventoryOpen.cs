/*
 * Records an inventory open as Inventory_Open, storing the OpenInventorySourceType that caused it
 * as its enum member name.
 */
using BoardKings.GUI.InventoryPanel;

namespace BoardKings.Analytics.Events
{
    public class BKAnalyticsEventInventoryOpen : BaseBKAnalyticsSessionEvent
    {
        public string TriggeredBy;

        public BKAnalyticsEventInventoryOpen(OpenInventorySourceType triggeredBy) : base("Inventory_Open")
        {
            TriggeredBy = triggeredBy.ToString();
        }
    }
}
