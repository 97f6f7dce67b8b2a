/*
 * Event named Sale. Its Facebook and AppsFlyer overrides defer to the base versions, and its
 * MixPanel view, also used for Jdp, returns null instead of the serialized fields.
 */
using System.Collections.Generic;

namespace BoardKings.Analytics.Events
{
    public class BKAnalyticsSaleEvent : BaseBKAnalyticsEvent
    {
        public BKAnalyticsSaleEvent()
        : base("Sale")
        {
            
        }

        public override Dictionary<string, object> FacebookDictionaryRepresentation()
        {
            return base.FacebookDictionaryRepresentation();
        }

        public override Dictionary<string, object> AppsFlyerDictionaryRepresentation()
        {
            return base.AppsFlyerDictionaryRepresentation();
        }

        public override Dictionary<string, object> MixPanelDictionaryRepresentation()
        {
            return null;
        }
    }
}
