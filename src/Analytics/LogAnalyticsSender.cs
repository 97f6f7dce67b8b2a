/*
 * Analytics sender that writes each event to the log instead of sending it. Single and batched
 * submissions take the same path: the sender's name and the serialized payload are formatted into
 * one line, for example "Debug Event Sent {...}", which is passed to JalsaVio.Log.
 */
using System;
using MideRel.Analytics;
using MideRel.Logs;

namespace BoardKings.Analytics
{
    public class LogAnalyticsSender : IAnalyticsSender
    {
        private const string ANALYTICS_MESSAGE_FORMAT = "{0} Event Sent {1}";

        private readonly string _analyticName;

        public LogAnalyticsSender(string analyticName)
        {
            _analyticName = analyticName;
        }

        public event Action<string> ServerResponse;

        public void SubmitSingleEvent(SerializedEventToSend eventToSend)
        {
            LogAnalyticsEvent(eventToSend);
        }

        public void SubmitBatchedEvent(SerializedEventToSend eventToSend)
        {
            LogAnalyticsEvent(eventToSend);
        }

        private void LogAnalyticsEvent(SerializedEventToSend eventToSend)
        {
            string fullLog = String.Format(ANALYTICS_MESSAGE_FORMAT, _analyticName, eventToSend.SerializedEvent);
            JalsaVio.Log(fullLog);
        }
    }
}
