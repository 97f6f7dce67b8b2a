/*
 * Reuses the people serializer but sends both single and batch requests to one caller-supplied
 * URL. It also tags every request with a freshly generated GUID.
 */
using System;
using System.Collections.Generic;
using MideRel.Analytics;
using MideRel.Utils;

namespace BoardKings.Analytics.Serializer
{
    public class JdpAnalyticsPeopleSerializer : BKMixPanelPeopleSerializer
    {
        private const string GUID_REQUEST_KEY = "guid";

        public JdpAnalyticsPeopleSerializer(string token, string distinctId, string jdpEngageUrl) : base(token, distinctId)
        {
            EngageUrlFormat = jdpEngageUrl;
            EngageUrlBatchFormat = jdpEngageUrl;
        }

        protected override void ReformatEventData(Dictionary<string, object> eventData,
            IDictionary<string, object> sessionContext)
        {
            // The base fields and session context go in first and the GUID goes in last, so a
            // session context key named "guid" is always replaced by a new value.
            base.ReformatEventData(eventData, sessionContext);
            eventData[GUID_REQUEST_KEY] = Guid.NewGuid().ToString();
        }
    }
}
