/*
 * Pre-login event Init_Asset_Providers, carrying only the shared preload fields.
 */
namespace BoardKings.Analytics.Events.Preloading
{
    public class BKAnalyticsEventInitAssetProviders : BaseBKPreloadAnalyticsEvent
    {
        public BKAnalyticsEventInitAssetProviders() : base("Init_Asset_Providers") { }       
    }
}
