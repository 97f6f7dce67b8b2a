/*
 * Extends the shared event serializer for the Jdp analytic type. After the base encoding it adds a
 * random GUID to each encoded event, so no two requests share an id.
 */
using System;
using System.Collections.Generic;
using MideRel.Analytics;

namespace BoardKings.Analytics.Serializer
{
    public class JdpAnalyticsSerializer : BKMixPanelAnalyticsSerializer
    {
        private const string GUID_REQUEST_KEY = "guid";

        public JdpAnalyticsSerializer() : base()
        {
        }

        protected override AnalyticType TargetAnalyticType
        {
            get
            {
                return AnalyticType.Jdp;
            }
        }

        protected override Dictionary<string, object> EncodeEvent(object eventName, Dictionary<string, object> eventData)
        {
            var encodedEvent = base.EncodeEvent(eventName, eventData);
            // Dictionary.Add throws if the base encoding already contains a "guid" key.
            encodedEvent.Add(GUID_REQUEST_KEY, Guid.NewGuid().ToString());
            return encodedEvent;
        }
    }
}
