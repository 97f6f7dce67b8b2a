/*
 * Pre-login analytics event named Application_Start, carrying only the shared preload fields.
 */
namespace BoardKings.Analytics.Events.Preloading
{
    public class BKAnalyticsEventApplicationStart : BaseBKPreloadAnalyticsEvent
    {
        public BKAnalyticsEventApplicationStart() : base("Application_Start") { }
    }
}
