/*
 * Pre-login event Facebook_Login_End with a success flag and an optional failure reason that is
 * null unless set.
 */
using System.ComponentModel;

namespace BoardKings.Analytics.Events.Preloading
{
    public class BKAnalyticsEventFacebookLoginEnd : BaseBKPreloadAnalyticsEvent
    {
        public BKAnalyticsEventFacebookLoginEnd() : base("Facebook_Login_End") { }

        public bool DidSucceed;

        [DefaultValue(null)]
        public string FacebookFailReason;
    }
}
