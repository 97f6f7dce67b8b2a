/*
 * Waiting pre-login event Waiting_For_Prelogin_Data; it adds nothing to the inherited IsWaiting
 * flag.
 */
namespace BoardKings.Analytics.Events.Preloading
{
    public class BKAnalyticsEventWaitingForPrelogin : BaseBKPreloadWaitingAnalyticsEvent
    {
        public BKAnalyticsEventWaitingForPrelogin() : base("Waiting_For_Prelogin_Data") {}
        
    }
}
