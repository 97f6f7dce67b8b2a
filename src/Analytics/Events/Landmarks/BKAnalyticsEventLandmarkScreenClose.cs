/*
 * Landmark_Screen_Close session event whose totals and board capacity are assigned through setters
 * after construction. Totals left null, and a capacity of 0, are left out of the serialized event.
 */
using System.ComponentModel;

namespace BoardKings.Analytics.Events.Landmarks
{
    public class BKAnalyticsEventLandmarkScreenClose : BaseBKAnalyticsSessionEvent
    {
        [DefaultValue(null)]
        public int? TotalItemsBought { get; set; }
        [DefaultValue(null)]
        public int? TotalGemsSpent { get; set; }
        [DefaultValue(null)]
        public int? TotalItemsUsed { get; set; }
        [DefaultValue(null)]
        public int? TotalItemsRemoved { get; set; }
        [DefaultValue(null)]
        public int? TotalItemsInventory { get; set; }
        public int LandmarksBoardCapacity { get; set; }

        public BKAnalyticsEventLandmarkScreenClose()
		: base("Landmark_Screen_Close")
        {
            
        }
    }
}
