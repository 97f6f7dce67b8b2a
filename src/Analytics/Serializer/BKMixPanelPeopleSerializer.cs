/*
 * Turns people-update analytics events into base64-encoded JSON requests and hands them out
 * through two events, one for single sends and one for batch sends. LogEvent and LogEventBatch
 * both go through ProcessEvent. ProcessEvent casts the event, reads its data dictionary, adds the
 * token, distinct id, timestamp and session context, serializes it and wraps it with a URL.
 * Subclasses can replace the two URL properties and extend ReformatEventData to add fields.
 * Nothing is raised for an event whose data dictionary is null.
 */
using System;
using System.Collections.Generic;
using BoardKings.Analytics.Events;
using MideRel.Analytics;
using MideRel.Extensions;
using MideRel.Utils;

namespace BoardKings.Analytics.Serializer
{
    public class BKMixPanelPeopleSerializer : IAnalyticsSerializer
    {
        /// <summary>
        /// Keeps a {0} placeholder for the encoded data, but CreateSerializedEvent copies this
        /// string into SendToUrl unchanged, so the emitted event still carries the unfilled
        /// placeholder.
        /// </summary>
        private const string API_ENGAGE_URL_FORMAT = "https://api.mixpanel.com/engage/?data={0}";
        /// <summary>
        /// Has no placeholder, because batch sends carry the data separately in SerializedEvent.
        /// </summary>
        private const string API_ENGAGE_URL_FORMAT_BATCH = "https://api.mixpanel.com/engage/";

        private const string EVENT_TIME_KEY = "$time";
        private const string EVENT_TOKEN_KEY = "$token";
        private const string EVENT_DISTINCT_ID_KEY = "$distinct_id";

        private readonly string _token;
        private readonly string _distinctId;

        public event Action<SerializedEventToSend> OnSendSerializedEvent;
        public event Action<SerializedEventToSend> OnSendSerializedEventBatch;

        /// <summary>
        /// Settable so a subclass constructor can redirect sends after this constructor assigns the
        /// defaults.
        /// </summary>
        protected string EngageUrlFormat { get; set; }

        protected string EngageUrlBatchFormat { get; set; }

        public BKMixPanelPeopleSerializer(string token, string distinctId)
        {
            _token = token;
            _distinctId = distinctId;

            EngageUrlFormat = API_ENGAGE_URL_FORMAT;
            EngageUrlBatchFormat = API_ENGAGE_URL_FORMAT_BATCH;
        }

        public void LogEvent(AbstractAnalyticsEvent eventToLog, IDictionary<string, object> sessionContext)
        {
            SerializedEventToSend sendEventOut;
            bool processResult = ProcessEvent(eventToLog, sessionContext, EngageUrlFormat, out sendEventOut);

            if (processResult)
            {
                OnSendSerializedEvent.SafeInvoke(sendEventOut );
            }
        }

        /// <summary>
        /// Each event is processed and raised on its own through OnSendSerializedEventBatch. Events
        /// with a null data dictionary are skipped and the loop goes on, while an event of the
        /// wrong type throws and aborts the rest of the list.
        /// </summary>
        public void LogEventBatch(List<AbstractAnalyticsEvent> eventsToLog, IDictionary<string, object> sessionContext)
        {
            foreach (var abstractAnalyticsEvent in eventsToLog)
            {
                SerializedEventToSend sendEventOut;
                var processResult = ProcessEvent(abstractAnalyticsEvent, sessionContext,EngageUrlBatchFormat, out sendEventOut);
                if (processResult)
                {
                    OnSendSerializedEventBatch.SafeInvoke(sendEventOut);
                }
            }
        }

        private string ReformatAsMixPanelEvent(Dictionary<string, object> eventData,  IDictionary<string, object> sessionContext)
        {
            ReformatEventData(eventData, sessionContext);
            return JsonUtil.Serialize(eventData);
        }

        /// <summary>
        /// Token, distinct id and current POSIX time are written first and session context is
        /// copied over them afterwards, so a context entry with the same key wins; a context entry
        /// named "$time", for example, replaces the timestamp.
        /// </summary>
        protected virtual void ReformatEventData(Dictionary<string, object> eventData,  IDictionary<string, object> sessionContext)
        {
            eventData[EVENT_TOKEN_KEY] = _token;
            eventData[EVENT_DISTINCT_ID_KEY] = _distinctId;
            eventData[EVENT_TIME_KEY] = DateTime.Now.GetPosixTimestamp();
            foreach (var kvp in sessionContext)
            {
                eventData[kvp.Key] = kvp.Value;
            }
        }

        private bool ProcessEvent(AbstractAnalyticsEvent eventToLog,  IDictionary<string, object> sessionContext, string apiUrl, out SerializedEventToSend serializedEvent)
        {
            BKAnalyticsPeopleUpdateEvent convertedEvent = ConvertToBkEvent(eventToLog);
            var eventData = convertedEvent.GetDataDictionary();

            // A null dictionary means the event has nothing to send, and the false result makes
            // both callers skip it.
            if (eventData == null)
            {
                serializedEvent = null;
                return false;
            }
            serializedEvent = CreateSerializedEvent(eventData, sessionContext, apiUrl);
            return true;
        }

        private SerializedEventToSend CreateSerializedEvent(Dictionary<string, object> eventData, IDictionary<string, object> sessionContext, string apiUrl)
        {
            var serializedJson = ReformatAsMixPanelEvent(eventData, sessionContext);

            // The JSON is base64-encoded here, while the URL passed in by the caller is stored as
            // given.
            var serializedEvent = new SerializedEventToSend()
            {
                SendToUrl = apiUrl,
                SerializedEvent = serializedJson.EncodeTo64(),
            };
            return serializedEvent;
        }

        private BKAnalyticsPeopleUpdateEvent ConvertToBkEvent(AbstractAnalyticsEvent eventToLog)
        {
            // A wrong type throws instead of returning false, so only people-update events may be
            // routed to this serializer.
            if (!(eventToLog is BKAnalyticsPeopleUpdateEvent))
            {
                throw new Exception("BKMixPanelPeopleSerializer supports only events of type BaseBKAnalyticsPeopleEvent, got: " + eventToLog.GetType());
            }

            return (BKAnalyticsPeopleUpdateEvent) eventToLog;
        }
    }
}
