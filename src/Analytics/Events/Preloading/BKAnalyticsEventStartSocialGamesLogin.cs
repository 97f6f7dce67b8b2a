/*
 * Pre-login event Social_Games_Login_Start, carrying only the shared preload fields.
 */
namespace BoardKings.Analytics.Events.Preloading
{
    public class BKAnalyticsEventStartSocialGamesLogin : BaseBKPreloadAnalyticsEvent
    {
        public BKAnalyticsEventStartSocialGamesLogin() : base("Social_Games_Login_Start") { }
    }
}
