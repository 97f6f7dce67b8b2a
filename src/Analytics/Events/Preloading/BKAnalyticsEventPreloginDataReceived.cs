/*
 * Pre-login event Prelogin_Data_Received; IsReceived stays false until the caller sets it.
 */
namespace BoardKings.Analytics.Events.Preloading
{
    public class BKAnalyticsEventPreloginDataReceived : BaseBKPreloadAnalyticsEvent
    {
        public BKAnalyticsEventPreloginDataReceived() : base("Prelogin_Data_Received") {}
        
        public bool IsReceived;
    }
}
