/*
 * Base of the BK analytics events: it holds the event name and turns an event into per-target
 * dictionaries. DictionaryRepresentation dispatches on the target, and subclasses override the
 * per-target methods. Facebook and AppsFlyer default to null. MixPanel and Jdp default to the
 * event's own serialized fields.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using MideRel.Analytics;
using MideRel.Logs;

namespace BoardKings.Analytics.Events
{
    public abstract class BaseBKAnalyticsEvent : AbstractAnalyticsEvent
    {
        protected const string EVENT_NAME_ATTRIBUTE = "EventName";
        private readonly string _eventName;

        public string OperatingSystem;
        public string ApplicationPlatform;
        public string UDID;
        public string Version;

        public override string EventName {
            get
            {
                return _eventName;
            }
        }

        public BaseBKAnalyticsEvent(string eventName)
        {
            _eventName = eventName;
        }

        public override string ToString()
        {
            // Ignore drops every member equal to its [DefaultValue], or to the type default where
            // none is given, so nulls, zeros and false never appear in the JSON.
            JsonSerializerSettings serializerSettings = new JsonSerializerSettings
            {
                DefaultValueHandling = DefaultValueHandling.Ignore
            };

            string analyticsEventJson = JsonConvert.SerializeObject(this, Formatting.None, serializerSettings);

            return analyticsEventJson;
        }

        public virtual Dictionary<string, object> DictionaryRepresentation(AnalyticType analyticType)
        {
            switch (analyticType)
            {
                case AnalyticType.Facebook:
                    return FacebookDictionaryRepresentation();
                case AnalyticType.Appsflyer:
                    return AppsFlyerDictionaryRepresentation();
                // Jdp shares the MixPanel view.
                case AnalyticType.MixPanel:
                case AnalyticType.Jdp:
                    return MixPanelDictionaryRepresentation();
                default:
                    JalsaVio.Log("Unknown AnalyticType: " + analyticType, LogLevelType.Error);
                    return null;
            }
        }

        public virtual Dictionary<string, object> FacebookDictionaryRepresentation()
        {
            return null;
        }

        public virtual Dictionary<string, object> AppsFlyerDictionaryRepresentation()
        {
            return null;
        }

        public virtual Dictionary<string, object> MixPanelDictionaryRepresentation()
        {
            // Round-trips through the JSON so the dictionary has the same keys and omissions as
            // ToString.
            string analyticsEventJson = ToString();
            return JsonConvert.DeserializeObject<Dictionary<string, object>>(analyticsEventJson);
        }
    }
}
