/*
 * Pre-login event Sending_Post_Login_Analytics, carrying only the shared preload fields.
 */
namespace BoardKings.Analytics.Events.Preloading
{
    public class BKAnalyticsEventPostLoginAnalytics : BaseBKPreloadAnalyticsEvent
    {
        public BKAnalyticsEventPostLoginAnalytics() : base("Sending_Post_Login_Analytics") { }
    }
}
