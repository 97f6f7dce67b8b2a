/*
 * Waiting pre-login event Waiting_For_Picture_Cache; it adds nothing to the inherited IsWaiting
 * flag and preload fields.
 */
namespace BoardKings.Analytics.Events.Preloading
{
    public class BKAnalyticsEventWaitingForPictureCaching : BaseBKPreloadWaitingAnalyticsEvent
    {
        public BKAnalyticsEventWaitingForPictureCaching() : base("Waiting_For_Picture_Cache") { }
    }
}
