/*
 * Generic base for the analytics serializers, limited to events derived from BaseBKAnalyticsEvent.
 * LogEvent and LogEventBatch both call ProcessEvent. ProcessEvent casts the event to T, asks it
 * for its dictionary for the subclass's TargetAnalyticType, and lets the subclass build a
 * SerializedEventToSend with the single or the batch URL. The result is raised through
 * OnSendSerializedEvent or OnSendSerializedEventBatch. Events whose dictionary is null are skipped
 * without any error.
 */
using System;
using System.Collections.Generic;
using BoardKings.Analytics.Events;
using MideRel.Analytics;
using MideRel.Extensions;

namespace BoardKings.Analytics.Serializer
{
    public abstract class BKBaseAnalyticsSerializer<T>  : IAnalyticsSerializer where T: BaseBKAnalyticsEvent
    {
        private const string UNSUPPORTED_EVENT_ERROR = "{0} supports only events of type BaseBKAnalyticsEvent";
        
        protected abstract string AnalyticsEventUrl { get; set; }
        protected abstract string AnalyticsBatchEventsUrl { get; set; }
        protected abstract AnalyticType TargetAnalyticType { get; }

        protected abstract SerializedEventToSend CreateSerializedEvent(Dictionary<string, object> eventData,
            IDictionary<string, object> sessionContext, string apiUrl);

        public event Action<SerializedEventToSend> OnSendSerializedEvent;
        public event Action<SerializedEventToSend> OnSendSerializedEventBatch;

        public void LogEvent(AbstractAnalyticsEvent eventToLog, IDictionary<string, object> sessionContext)
        {
            SerializedEventToSend serializedEvent;
            bool result = ProcessEvent(eventToLog, sessionContext, AnalyticsEventUrl, out serializedEvent);
            
            if (result)
            {
                OnSendSerializedEvent.SafeInvoke(serializedEvent);
            }
        }

        public void LogEventBatch(List<AbstractAnalyticsEvent> eventsToLog, IDictionary<string, object> sessionContext)
        {
            // Each event in the batch is raised on its own through the batch event. An exception
            // while converting one event stops the loop, so the events after it are not processed.
            foreach (var eventToLog in eventsToLog)
            {
                SerializedEventToSend serializedEvent;
            
                bool result = ProcessEvent(eventToLog, sessionContext, AnalyticsBatchEventsUrl, out serializedEvent);

                if (result)
                {
                    OnSendSerializedEventBatch.SafeInvoke(serializedEvent);
                }
            }
        }

        private bool ProcessEvent(AbstractAnalyticsEvent eventToLog, IDictionary<string, object> sessionContext, string apiUrl, out SerializedEventToSend serializedEvent)
        {
            Dictionary<string, object> eventData = GetDictionaryRepresentation(eventToLog);

            // A null dictionary means the event has nothing for this target. Returning false makes
            // the caller skip raising any send event.
            if (eventData == null)
            {
                serializedEvent = null;
                return false;
            }
            
            serializedEvent = CreateSerializedEvent(eventData, sessionContext, apiUrl);

            return true;
        }

        /// <summary>
        /// This is virtual so a subclass can build the dictionary another way. The default version
        /// goes through ConvertToBkEvent and so throws for unsupported types.
        /// </summary>
        protected virtual Dictionary<string, object> GetDictionaryRepresentation(AbstractAnalyticsEvent eventToLog)
        {
            return ConvertToBkEvent(eventToLog).DictionaryRepresentation(TargetAnalyticType);
        }

        private T ConvertToBkEvent(AbstractAnalyticsEvent eventToLog)
        {
            // IsSubclassOf returns false when the type is T itself, so only strict subclasses of T
            // pass. Anything else throws, with this serializer's class name in the message.
            if (!eventToLog.GetType().IsSubclassOf(typeof(T)))
            {
                throw new Exception(String.Format(UNSUPPORTED_EVENT_ERROR, GetType().Name));
            }

            return (T)eventToLog;
        }
    }
}
