/*
 * Posts each serialized analytics event to the URL it carries and handles single and batched
 * submissions the same way. SubmitEvent encodes the payload and starts a coroutine on
 * JellyMonoHelper.HelperGameObject. The coroutine makes a Unity WWW request with the bytes as its
 * body, which makes it a POST, waits for it to finish and logs any reported error; nothing here
 * retries or reads the response.
 */
using System.Collections;
using MideRel.Analytics;
using MideRel.Logs;
using MideRel.Utils;
using UnityEngine;

namespace BoardKings.Analytics.Sender
{
    public class JdpAnalyticsSender : IAnalyticsSender
    {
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
            // The event is sent as UTF-8 bytes.
            byte[] data = System.Text.Encoding.UTF8.GetBytes(eventToSend.SerializedEvent);
            
            JellyMonoHelper.HelperGameObject.StartCoroutine(SendEventCoroutine(eventToSend.SendToUrl, data));
        }
        
        private IEnumerator SendEventCoroutine(string url, byte[] data)
        {
            WWW sendEventWWW = new WWW(url, data);
            // Yielding the WWW object suspends the coroutine until the request completes or fails,
            // so error is checked only once it has its final value.
            yield return sendEventWWW;

            if (sendEventWWW.error != null)
            {
                JalsaVio.Log(string.Format("JdpAnalyticsSender: Failed to send event to {0} with error {1}", url, sendEventWWW.error), LogLevelType.Error);
            }
        }

    }
}
