/*
 * Pre-login event Download_Buildings_Start; the caller sets the blocking flag, building count and
 * look-ahead, which stay false or zero until set.
 */
namespace BoardKings.Analytics.Events.Preloading
{
    public class BKAnalyticsEventDownloadBuildingStart : BaseBKPreloadAnalyticsEvent
    {
        public BKAnalyticsEventDownloadBuildingStart() : base("Download_Buildings_Start") { }
        
        public bool IsBlocking;
        public int BuildingCount;
        public int LookAhead;
    }
}
