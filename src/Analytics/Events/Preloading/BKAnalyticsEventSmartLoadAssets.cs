/*
 * Pre-login event Smart_Preload_Assets; IsSkipped flags a skipped preload, and PreloadCount stays
 * null unless the caller sets a count.
 */
using System.ComponentModel;

namespace BoardKings.Analytics.Events.Preloading
{
    public class BKAnalyticsEventSmartLoadAssets : BaseBKPreloadAnalyticsEvent
    {
        public BKAnalyticsEventSmartLoadAssets() : base("Smart_Preload_Assets") { }
        
        public bool IsSkipped;

        [DefaultValue(null)]
        public int? PreloadCount;
    }
}
