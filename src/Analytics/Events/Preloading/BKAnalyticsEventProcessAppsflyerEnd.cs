/*
 * Pre-login event Process_Appsflyer_End, carrying only the shared preload fields.
 */
namespace BoardKings.Analytics.Events.Preloading
{
    public class BKAnalyticsEventProcessAppsflyerEnd : BaseBKPreloadAnalyticsEvent
    {
        public BKAnalyticsEventProcessAppsflyerEnd() : base("Process_Appsflyer_End")
        {
            
        }
        
    }
}
