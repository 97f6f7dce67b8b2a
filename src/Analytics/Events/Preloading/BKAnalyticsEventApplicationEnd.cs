/*
 * Pre-login analytics event named Application_End, carrying only the shared preload fields.
 */
namespace BoardKings.Analytics.Events.Preloading
{
    public class BKAnalyticsEventApplicationEnd : BaseBKPreloadAnalyticsEvent
    {
        public BKAnalyticsEventApplicationEnd() : base("Application_End") { }
    }
}
