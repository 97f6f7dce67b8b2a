/*
 * Sends serialized analytics events to Facebook as app events. Single and batched submissions both
 * log a trace line and go through SubmitEvent. SubmitEvent parses the JSON into a dictionary,
 * takes out EventName and the optional numeric Value, and starts a coroutine on
 * JellyMonoHelper.HelperGameObject. The coroutine waits one frame, calls LogAppEvent with the
 * name, the value and the remaining parameters, then logs the outcome and a readable dump of the
 * event.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using MideRel.Analytics;
using MideRel.Extensions;
using MideRel.Facebook;
using MideRel.Facebook.DataTypes.SdkCallResults;
using MideRel.Logs;
using MideRel.Utils;

namespace BoardKings.Analytics.Sender
{
    public class FacebookSender : IAnalyticsSender
    {
        private const string DEBUG_EVENT_EVENTNAME = "EventName={0} ,Value={1} [";
        private const string DEBUG_EVENT_DICTIONARY = "Key={0} Value={1}, ";

        private const string FACEBOOK_EVENT_NAME = "EventName";
        private const string FACEBOOK_EVENT_VALUE = "Value";
        
        private IFacebookManager _facebookManager;

        public FacebookSender(IFacebookManager facebookManager)
        {
            _facebookManager = facebookManager;
        }

        public event Action<string> ServerResponse;

        public void SubmitSingleEvent(SerializedEventToSend eventToSend)
        {
            JalsaVio.Log("FacebookSender: Submit single event to send ",LogLevelType.Trace);
            SubmitEvent(eventToSend);
        }

        public void SubmitBatchedEvent(SerializedEventToSend eventToSend)
        {
            JalsaVio.Log("FacebookSender: Submit batch to send ",LogLevelType.Trace);
            SubmitEvent(eventToSend);
        }

        private void SubmitEvent(SerializedEventToSend eventToSend)
        {
            var eventData = JsonUtil.Deserialize<Dictionary<string, object>>(eventToSend.SerializedEvent);
            // A payload without EventName throws here, before any coroutine starts. The key is
            // removed so it is not also sent as a parameter.
            string eventName = (string)eventData[FACEBOOK_EVENT_NAME];
            eventData.Remove(FACEBOOK_EVENT_NAME);

            float? value = null;
            // Example: a Value of 12 converts to 12f. A value that Convert.ToSingle cannot handle
            // is logged, and the event goes out with a null value. The key is removed in both
            // cases.
            if (eventData.ContainsKey(FACEBOOK_EVENT_VALUE))
            {
                object valueObject = eventData[FACEBOOK_EVENT_VALUE];
                try
                {
                    value = Convert.ToSingle(valueObject);
                }
                catch (Exception e)
                {
                    JalsaVio.Log("Error checking value in dictionary {0}", LogLevelType.Exception,e.Message);
                    value = null;
                }
                
                eventData.Remove(FACEBOOK_EVENT_VALUE);
            }

            JellyMonoHelper.HelperGameObject.StartCoroutine(SendEventCoroutine(eventName, value, eventData));
        }
        
        private IEnumerator SendEventCoroutine(string eventName, float? value, Dictionary<string, object> facebookParams)
        {
            // The onFail callback sets failed, so the check after LogAppEvent only sees a failure
            // reported before LogAppEvent returns.
            bool failed = false;
            // Waits one frame, so SubmitEvent returns before anything is handed to the Facebook
            // manager.
            yield return 0;

            Action<FacebookSdkCallFailReason,string> onFail = (facebookSdkCallFailReason, str) =>
            {
                failed = true;
            };

            _facebookManager.LogAppEvent(eventName, value, facebookParams, onFail);
            if(failed)
                JalsaVio.Log("FacebookSender: Failed sending event to Facebook");
            else
                JalsaVio.Log("FacebookSender: Sent events successfully");
            
            // Example: name Buy, value 2 and one parameter Level=3 give "EventName=Buy ,Value=2
            // [Key=Level Value=3,  ]".
            string eventDebugString = string.Format(DEBUG_EVENT_EVENTNAME, eventName, value.HasValue?value.ToString():"null");
            foreach (var kvp in facebookParams)
            {
                eventDebugString += string.Format(DEBUG_EVENT_DICTIONARY, kvp.Key, kvp.Value.ToString());
            }
            eventDebugString += " ]";
            JalsaVio.Log("FacebookSender: facebook event:");
            JalsaVio.Log(eventDebugString);
            
        }


    }

}
