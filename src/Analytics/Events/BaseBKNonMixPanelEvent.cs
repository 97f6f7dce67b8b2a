/*
 * Base for events reported only to Facebook and AppsFlyer: both receive the same dictionary, while
 * MixPanel and Jdp get null. By default that dictionary holds only the event name under EventName,
 * and subclasses can override NonMixPanelDictionaryRepresentation to add keys.
 */
using MideRel.Analytics;
using System.Collections.Generic;

namespace BoardKings.Analytics.Events
{
    public abstract class BaseBKNonMixPanelEvent : BaseBKAnalyticsEvent
    {
        public BaseBKNonMixPanelEvent(string eventName) : base(eventName)
        {

        }

        public override Dictionary<string, object> FacebookDictionaryRepresentation()
        {
            return NonMixPanelDictionaryRepresentation();
        }

        public override Dictionary<string, object> AppsFlyerDictionaryRepresentation()
        {
            return NonMixPanelDictionaryRepresentation();
        }

        public override Dictionary<string, object> MixPanelDictionaryRepresentation()
        {
            return null;
        }

        public virtual Dictionary<string, object> NonMixPanelDictionaryRepresentation()
        {
            // A new dictionary is built on each call, so callers may modify it.
            var dictionary = new Dictionary<string, object>();
            dictionary[EVENT_NAME_ATTRIBUTE] = EventName;
            return dictionary;
        }
    }
}
