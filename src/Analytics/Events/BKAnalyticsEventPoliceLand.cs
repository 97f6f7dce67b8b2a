/*
 * Records a landing on the police tile as Police_Land. Both the police earned and the trigger
 * arrive as strings and are stored unchanged.
 */
using System.ComponentModel;

namespace BoardKings.Analytics.Events
{
    public class BKAnalyticsEventPoliceLand : BaseBKAnalyticsSessionEvent
    {
        [DefaultValue(null)]
        public string TotalPoliceEarned;

        public string TriggeredBy;

        public BKAnalyticsEventPoliceLand(string totalPoliceEarned, string triggeredBy) : base("Police_Land")
        {
            TotalPoliceEarned = totalPoliceEarned;
            TriggeredBy = triggeredBy;
        }
    }
}
