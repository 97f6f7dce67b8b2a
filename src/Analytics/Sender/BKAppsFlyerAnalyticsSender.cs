/*
 * Forwards serialized analytics events to an AppsFlyer manager. Each submission, single or
 * batched, parses the JSON payload into string pairs and removes the EventName entry and, if
 * present, the SimpleEventValue entry. It then calls TrackEvent with the name and that one value,
 * or TrackRichEvent with the remaining pairs. GenerateSimpleEventDictionary builds payloads with
 * these same two keys, so events built from it take the simple path. Any exception during parsing
 * or tracking is caught and logged together with the URL and payload, so a bad event is dropped
 * without reaching the caller.
 */
using System;
using System.Collections.Generic;
using MideRel.Analytics;
using MideRel.Appsflyer;
using MideRel.Logs;
using MideRel.Utils;

namespace BoardKings.Analytics.Sender
{
    public class BKAppsFlyerAnalyticsSender : IAnalyticsSender
    {
        private const string EVENT_NAME_KEY = "EventName";
        private const string SIMPLE_EVENT_VALUE_KEY = "SimpleEventValue";
        
        private const string LOGGER_PREFIX = "BKAppsFlyerAnalyticsSender";

        private const string DEBUG_EVENT_EVENTNAME = "EventName={0}:";
        private const string DEBUG_EVENT_DICTIONARY = "\nKey={0} Value={1}, ";
        
        private IAppsflyerManager _appsflyerManager;

        public BKAppsFlyerAnalyticsSender(IAppsflyerManager appsflyerManager)
        {
            _appsflyerManager = appsflyerManager;
        }

        public event Action<string> ServerResponse;

        /// <summary>
        /// Example: ("Purchase", 5) gives a dictionary with EventName "Purchase" and
        /// SimpleEventValue 5, which SubmitEvent later routes through TrackEvent instead of
        /// TrackRichEvent.
        /// </summary>
        public static Dictionary<string, object> GenerateSimpleEventDictionary(string name, object value)
        {
            return new Dictionary<string, object>()
            {
                {EVENT_NAME_KEY, name},
                {SIMPLE_EVENT_VALUE_KEY, value}
            };
        }

        public void SubmitSingleEvent(SerializedEventToSend eventToSend)
        {
            SubmitEvent(eventToSend);
        }

        public void SubmitBatchedEvent(SerializedEventToSend eventToSend)
        {
            SubmitEvent(eventToSend);
        }

        private void SubmitEvent(SerializedEventToSend eventToSend)
        {
            try
            {
                Dictionary<string, string> eventData = JsonUtil.Deserialize<Dictionary<string, string>>(eventToSend.SerializedEvent);

                // Extraction must come before tracking, because both helpers remove their keys;
                // the rich event and the debug log then carry only the remaining parameters. A
                // payload without EventName throws KeyNotFoundException, which the catch below
                // logs.
                string eventName = ExtractEventName(eventData);
                string simpleEventValue;
                bool isSimpleEvent = TryExtractSimpleEventValue(eventData, out simpleEventValue);
                if (isSimpleEvent)
                {
                    _appsflyerManager.TrackEvent(eventName, simpleEventValue);
                }
                else
                {
                    _appsflyerManager.TrackRichEvent(eventName, eventData);
                }
                
                LogEventDebugString(eventName, eventData);
            }
            catch (Exception exception)
            {
                JalsaVio.Log(string.Format("Failed to submit event to apps flyer, url:{0}, event:{1}, exception:{2}"
                        , eventToSend.SendToUrl, eventToSend.SerializedEvent, exception.Message)
                    , LogLevelType.Exception);
            }
        }

        private string ExtractEventName(Dictionary<string , string> eventData)
        {
            string eventName = eventData[EVENT_NAME_KEY];
            eventData.Remove(EVENT_NAME_KEY);
            return eventName;
        }

        /// <summary>
        /// When the key is absent, this returns false, leaves the dictionary unchanged and sets
        /// value to null. On success it removes the key so the value is not also sent as a rich
        /// parameter.
        /// </summary>
        private bool TryExtractSimpleEventValue(Dictionary<string , string> eventData, out string value)
        {
            bool isSimpleEvent = eventData.TryGetValue(SIMPLE_EVENT_VALUE_KEY, out value);
            if (isSimpleEvent)
            {
                eventData.Remove(SIMPLE_EVENT_VALUE_KEY);
            }

            return isSimpleEvent;
        }
        
        /// <summary>
        /// Builds one string that starts with "EventName=&lt;name&gt;:" and adds a new line of the
        /// form "Key=&lt;k&gt; Value=&lt;v&gt;, " for each remaining parameter.
        /// </summary>
        private void LogEventDebugString(string eventName, Dictionary<string, string> eventData)
        {
            string eventDebugString = string.Format(DEBUG_EVENT_EVENTNAME, eventName);
            foreach (var kvp in eventData)
            {
                eventDebugString += string.Format(DEBUG_EVENT_DICTIONARY, kvp.Key, kvp.Value);
            }

            JalsaVio.Log("sent event:" + eventDebugString);
        }
    }
}
