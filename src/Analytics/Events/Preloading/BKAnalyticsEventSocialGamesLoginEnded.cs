/*
 * Pre-login event Social_Games_Login_End with a success flag and a retry count that starts at
 * zero.
 */
using System.ComponentModel;

namespace BoardKings.Analytics.Events.Preloading
{
    public class BKAnalyticsEventSocialGamesLoginEnded : BaseBKPreloadAnalyticsEvent
    {
        public BKAnalyticsEventSocialGamesLoginEnded() : base("Social_Games_Login_End") { }

        public bool DidSucceed;

        [DefaultValue(0)]
        public int RetryAmount;
    }
}
