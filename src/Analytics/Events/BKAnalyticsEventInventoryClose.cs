/*
 * Records an inventory close as Inventory_Close, storing the OpenInventorySourceType that caused
 * it as its enum member name.
 */
using BoardKings.GUI.InventoryPanel;

namespace BoardKings.Analytics.Events
{
    public class BKAnalyticsEventInventoryClose : BaseBKAnalyticsSessionEvent
    {
        public string TriggeredBy;

        public BKAnalyticsEventInventoryClose(OpenInventorySourceType triggeredBy) : base("Inventory_Close")
        {
            TriggeredBy = triggeredBy.ToString();
        }
    }
}
