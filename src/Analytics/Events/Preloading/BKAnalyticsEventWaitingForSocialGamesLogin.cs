/*
 * Waiting pre-login event Waiting_For_Social_Games_Login; it adds nothing to the inherited
 * IsWaiting flag.
 */
namespace BoardKings.Analytics.Events.Preloading
{
    public class BKAnalyticsEventWaitingForSocialGamesLogin : BaseBKPreloadWaitingAnalyticsEvent
    {
        public BKAnalyticsEventWaitingForSocialGamesLogin() : base("Waiting_For_Social_Games_Login") { }
    }
}
