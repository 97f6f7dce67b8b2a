/*
 * Records player attribution as Player_Attribution, passing the caller's attribution string
 * through without parsing it.
 */
namespace BoardKings.Analytics.Events
{
    public class BKAnalyticsEventPlayerAttribution : BaseBKAnalyticsSessionEvent
    {
        public BKAnalyticsEventPlayerAttribution(string attributionData) : base("Player_Attribution")
        {
            AttributionData = attributionData;
        }

        public string AttributionData { get; private set; }
    }
}
