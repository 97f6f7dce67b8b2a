/*
 * Serializer for the AppsFlyer target. It takes the event's AppsFlyer dictionary from the base
 * class, copies every session-context entry into it, overwriting any key the event already had,
 * and serializes the result to JSON. The resulting SerializedEventToSend gets no SendToUrl.
 */
using System.Collections.Generic;
using BoardKings.Analytics.Events;
using MideRel.Analytics;
using MideRel.Utils;

namespace BoardKings.Analytics.Serializer
{
    public class BKAppsFlyerAnalyticsSerializer : BKBaseAnalyticsSerializer<BaseBKAnalyticsEvent>
    {
        protected override string AnalyticsEventUrl { get; set; }
        protected override string AnalyticsBatchEventsUrl { get; set; }
        protected override AnalyticType TargetAnalyticType { get { return AnalyticType.Appsflyer; } }

        protected override SerializedEventToSend CreateSerializedEvent(Dictionary<string, object> eventData,
            IDictionary<string, object> sessionContext, string apiUrl)
        {
            // Example: event data {Level: 3} with context {Level: 5, Platform: x} gives Level 5
            // and Platform x.
            foreach (var context in sessionContext)
                eventData[context.Key] = context.Value;

            string serializedEvent = JsonUtil.Serialize(eventData);

            SerializedEventToSend serialized = new SerializedEventToSend()
            {
                SerializedEvent = serializedEvent
            };

            return serialized;
        }
    }
}
