/*
 * Pre-login event Init_Video_Adapter; DidInitialize stays false until the caller sets it.
 */
namespace BoardKings.Analytics.Events.Preloading
{
    public class BKAnalyticsEventInitVideoAdapter : BaseBKPreloadAnalyticsEvent
    {
        public BKAnalyticsEventInitVideoAdapter() : base("Init_Video_Adapter") { }
        
        public bool DidInitialize;
    }
}
