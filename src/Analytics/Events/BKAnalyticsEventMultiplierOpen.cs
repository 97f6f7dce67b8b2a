/*
 * Records the multipliers menu opening as Multipliers_Menu_Open, with no extra fields.
 */
namespace BoardKings.Analytics.Events
{
    public class BKAnalyticsEventMultiplierOpen : BaseBKAnalyticsSessionEvent
    {
        public BKAnalyticsEventMultiplierOpen() : base("Multipliers_Menu_Open")
        {
        }
    }
}
