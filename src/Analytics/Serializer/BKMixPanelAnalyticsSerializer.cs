/*
 * Serializer for the Mixpanel target. SetSettings must be called first: it stores the distinct id
 * and token and chooses the single and batch URLs, using built-in defaults when none are given.
 * For each event, ReformatAsMixPanelEvent adds the token and distinct id, takes EventName out, and
 * replaces EventTime with a POSIX timestamp under time. It then merges in the session context and
 * wraps the result as event plus properties before JSON serialization. CreateSerializedEvent
 * applies EncodeTo64 to that JSON and attaches the URL.
 */
using System.Collections.Generic;
using BoardKings.Analytics.Events;
using MideRel.Analytics;
using MideRel.Extensions;
using MideRel.Utils;

namespace BoardKings.Analytics.Serializer
{
    public class BKMixPanelAnalyticsSerializer : BKBaseAnalyticsSerializer<BaseBKAnalyticsEvent>
    {
        private const string API_TRACK_URL_FORMAT = "https://api.mixpanel.com/track/?data={0}&ip=1";
        private const string API_ENGAGE_URL_FORMAT = "https://api.mixpanel.com/engage/?data={0}";
        
        private const string API_TRACK_URL_FORMAT_BATCH = "https://api.mixpanel.com/track/?ip=1";
        private const string API_ENGAGE_URL_FORMAT_BATCH = "https://api.mixpanel.com/engage/";

        private const string EVENT_TIME_KEY = "time";
        private const string EVENT_TOKEN_KEY = "token";
        private const string EVENT_DISTINCT_ID_KEY = "distinct_id";

        private string _distinctId;
        private string _token;

        protected override string AnalyticsEventUrl { get; set; }
        protected override string AnalyticsBatchEventsUrl { get; set; }

        protected override AnalyticType TargetAnalyticType
        {
            get { return AnalyticType.MixPanel; }
        }

        private string ReformatAsMixPanelEvent(Dictionary<string, object> eventData, IDictionary<string, object> sessionContext)
        {
            // These are written before the session context is merged, so a context entry named
            // token or distinct_id replaces them.
            eventData[EVENT_TOKEN_KEY] = _token;
            eventData[EVENT_DISTINCT_ID_KEY] = _distinctId;
            
            var eventName = eventData["EventName"];
            eventData.Remove("EventName");
            
            // EventTime must be present and hold a DateTime: a missing key throws
            // KeyNotFoundException and any other type throws InvalidCastException. The Add call
            // also throws if the event already has a time key.
            var eventTime = eventData["EventTime"];
            eventData.Remove("EventTime");
            eventData.Add(EVENT_TIME_KEY, DateTimeExtention.GetPosixTimestamp((System.DateTime)eventTime));

            foreach (var context in sessionContext)
                eventData[context.Key] = context.Value;

            Dictionary<string, object> encoded = EncodeEvent(eventName, eventData);
            
            return JsonUtil.Serialize(encoded);
        }

        /// <summary>
        /// Example: name Buy with properties {token, distinct_id, time, Level: 3} becomes {"event":
        /// "Buy", "properties": {...}}. The method is virtual so a subclass can change this
        /// wrapping.
        /// </summary>
        protected virtual Dictionary<string, object> EncodeEvent(object eventName, Dictionary<string, object> eventData)
        {
            return new Dictionary<string, object>()
            {
                {"event", eventName},
                {"properties", eventData}
            };
        }

        /// <summary>
        /// Null URLs fall back to the default track formats. Until this method runs, the token, the
        /// distinct id and both URLs are null.
        /// </summary>
        public void SetSettings(string distinctId, string token, string trackUrl = null, string trackUrlBacth = null)
        {
            _distinctId = distinctId;
            _token = token;
            AnalyticsEventUrl = trackUrl ?? API_TRACK_URL_FORMAT;
            AnalyticsBatchEventsUrl = trackUrlBacth ?? API_TRACK_URL_FORMAT_BATCH;
        }

        protected override SerializedEventToSend CreateSerializedEvent(Dictionary<string, object> eventData,
            IDictionary<string, object> sessionContext, string apiUrl)
        {
            var serializedEvent = ReformatAsMixPanelEvent(eventData, sessionContext);

            SerializedEventToSend serialized = new SerializedEventToSend()
            {
                SendToUrl = apiUrl,
                SerializedEvent = serializedEvent.EncodeTo64()
            };
            
            return serialized;
        }
    }
}
