/*
 * Steal_Start session event holding only the steal id, the same id field that the Steal_End event
 * carries.
 */
namespace BoardKings.Analytics.Events
{
    public class BKAnalyticsEventStealStart : BaseBKAnalyticsSessionEvent
    {
        public int StealId;

        public BKAnalyticsEventStealStart(int stealId)
            : base("Steal_Start")
        {
            StealId = stealId;
        }

    }
}
