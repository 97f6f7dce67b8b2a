/*
 * Bricks_Collect session event for collected layout items, with the amount. TriggeredBy is Single
 * when the collection is on the player's own board and Mingle otherwise.
 */
using System;
namespace BoardKings.Analytics.Events.Layouts
{
    public class BKAnalyticsEventLayoutItemCollected : BaseBKAnalyticsSessionEvent
    {
        public string TriggeredBy { get; set; }
        public int Amount { get; set; }

        public BKAnalyticsEventLayoutItemCollected(bool ownBoard, int amount) : base("Bricks_Collect")
        {
            TriggeredBy = ownBoard ? "Single" : "Mingle";
            Amount = amount;
        }
    }
}
