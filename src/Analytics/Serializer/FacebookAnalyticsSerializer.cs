/*
 * Serializes base-event data for the Facebook analytic type as plain JSON. Its override ignores
 * the session context and the URL, and it does no base64 encoding.
 */
using System.Collections.Generic;
using BoardKings.Analytics.Events;
using MideRel.Analytics;
using MideRel.Utils;

namespace BoardKings.Analytics.Serializer
{
    public class FacebookAnalyticsSerializer : BKBaseAnalyticsSerializer<BaseBKAnalyticsEvent>
    {
        public FacebookAnalyticsSerializer()
        {
        }

        protected override string AnalyticsEventUrl {get; set; }

        protected override string AnalyticsBatchEventsUrl { get; set; }

        protected override AnalyticType TargetAnalyticType
        {
            get
            {
                return AnalyticType.Facebook;
            }
        }

        /// <summary>
        /// Only the raw event data is serialized, and SendToUrl is left unset on the returned
        /// object, so session fields added elsewhere never reach this output.
        /// </summary>
        protected override SerializedEventToSend CreateSerializedEvent(Dictionary<string, object> eventData,
            IDictionary<string, object> sessionContext, string apiUrl)
        {
            var serializedEvent = new SerializedEventToSend
            {
                SerializedEvent = JsonUtil.Serialize(eventData),
            };
            return serializedEvent;
        }
    }
}
