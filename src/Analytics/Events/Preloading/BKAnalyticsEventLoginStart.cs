/*
 * Pre-login event Login_Start, carrying only the shared preload fields.
 */
namespace BoardKings.Analytics.Events.Preloading
{
    public class BKAnalyticsEventLoginStart : BaseBKPreloadAnalyticsEvent
    {
        public BKAnalyticsEventLoginStart() : base("Login_Start") { }
    }
}
