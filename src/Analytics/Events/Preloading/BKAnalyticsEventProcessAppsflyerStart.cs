/*
 * Pre-login event Process_Appsflyer_Start, carrying only the shared preload fields.
 */
namespace BoardKings.Analytics.Events.Preloading
{
    public class BKAnalyticsEventProcessAppsflyerStart : BaseBKPreloadAnalyticsEvent
    {
        public BKAnalyticsEventProcessAppsflyerStart() : base("Process_Appsflyer_Start")
        {
            
        }
    }
}
