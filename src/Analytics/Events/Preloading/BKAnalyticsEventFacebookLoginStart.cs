/*
 * Pre-login event Facebook_Login_Start, carrying only the shared preload fields.
 */
namespace BoardKings.Analytics.Events.Preloading
{
    public class BKAnalyticsEventFacebookLoginStart : BaseBKPreloadAnalyticsEvent
    {
        public BKAnalyticsEventFacebookLoginStart() : base("Facebook_Login_Start") { }
    }
}
