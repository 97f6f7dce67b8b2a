/*
 * Pre-login event Login_End; DidSucceed stays false until the caller sets it.
 */
namespace BoardKings.Analytics.Events.Preloading
{
    public class BKAnalyticsEventLoginEnd : BaseBKPreloadAnalyticsEvent
    {
        public BKAnalyticsEventLoginEnd() : base("Login_End") { }
        
        public bool DidSucceed;
    }
}
