/*
 * Landmark_Remove_Screen_Close session event with counts of items removed and of remove popups
 * opened.
 */
using System.ComponentModel;

namespace BoardKings.Analytics.Events.Landmarks
{
    public class BKAnalyticsEventLandmarkRemoveScreenClose : BaseBKAnalyticsSessionEvent
    {
        [DefaultValue(null)]
        public int? TotalItemsRemoved { get; set; }
        [DefaultValue(null)]
        public int? TotalPopUpRemoveOpen { get; set; }

        public BKAnalyticsEventLandmarkRemoveScreenClose(int? totalItemsRemoved, int? totalPopUpRemoveOpen)
        : base("Landmark_Remove_Screen_Close")
        {
            // Zero becomes null so the count is omitted; e.g. 0 removes the key, while 3 writes 3.
            TotalItemsRemoved = totalItemsRemoved == 0 ? null : totalItemsRemoved;
            TotalPopUpRemoveOpen = totalPopUpRemoveOpen == 0 ? null : totalPopUpRemoveOpen;
        }
    }
}
