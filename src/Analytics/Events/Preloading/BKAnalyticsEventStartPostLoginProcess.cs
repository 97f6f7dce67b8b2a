/*
 * Pre-login event Start_Post_Login_Process, carrying only the shared preload fields.
 */
namespace BoardKings.Analytics.Events.Preloading
{
    public class BKAnalyticsEventStartPostLoginProcess : BaseBKPreloadAnalyticsEvent
    {
        public BKAnalyticsEventStartPostLoginProcess() : base("Start_Post_Login_Process") { }
    }
}
