/*
 * Pre-login event No_Connection, carrying only the shared preload fields.
 */
namespace BoardKings.Analytics.Events.Preloading
{
    public class BKAnalyticsEventNoConnection : BaseBKPreloadAnalyticsEvent
    {
        public BKAnalyticsEventNoConnection() : base("No_Connection") { }
    }
}
