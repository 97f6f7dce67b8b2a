/*
 * TownHall_Land session event recording the gems earned on landing and the trigger string, both
 * copied as given.
 */
namespace BoardKings.Analytics.Events
{
    public class BKAnalyticsEventTownHallLand : BaseBKAnalyticsSessionEvent
    {
        public int TotalGemsEarned;
        public string TriggeredBy;
        
        public BKAnalyticsEventTownHallLand(int totalGemsEarned, string triggeredBy) : base("TownHall_Land")
        {
            TotalGemsEarned = totalGemsEarned;
            TriggeredBy = triggeredBy;
        }
    }
}
