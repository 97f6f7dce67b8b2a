/*
 * Pre-login event Game_Loaded, carrying only the shared preload fields.
 */
namespace BoardKings.Analytics.Events.Preloading
{
    public class BKAnalyticsEventGameLoaded : BaseBKPreloadAnalyticsEvent
    {
        public BKAnalyticsEventGameLoaded() : base("Game_Loaded") { }
    }
}
