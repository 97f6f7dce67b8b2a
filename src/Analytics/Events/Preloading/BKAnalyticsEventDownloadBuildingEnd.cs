/*
 * Pre-login event Download_Buildings_End, reporting whether the building download succeeded and an
 * optional failure reason that stays null unless set.
 */
using System.ComponentModel;

namespace BoardKings.Analytics.Events.Preloading
{
    public class BKAnalyticsEventDownloadBuildingEnd : BaseBKPreloadAnalyticsEvent
    {
        public BKAnalyticsEventDownloadBuildingEnd() : base("Download_Buildings_End") {}
        
        public bool DidSucceed;

        [DefaultValue(null)]
        public string FailReason;
    }
}
