/*
 * Downloads a URL with Unity's WWW inside a coroutine on a shared helper object. It settles an RSG
 * promise with the finished request, with the WWW error text, or with a timeout.
 */
using MideRel.Utils;
using RSG;
using System;
using System.Collections;
using UnityEngine;

namespace BoardKings.Utils
{
    public static class WebUtils
    {
        #region Constants

        const string TIMED_OUT_ERROR = "Timed out";
        const string NO_CACHE_URL_FORMAT = "{0}?{1}";

        #endregion
        #region Public

        public static IPromise<WWW> LoadAsset(string url, float timeoutSeconds, bool noCache = true)
        {
            Promise<WWW> promise = new Promise<WWW>();
            // The timeout becomes an absolute deadline on Time.time, so 5 seconds requested at
            // Time.time 100 expires once Time.time passes 105.
            float timeout = Time.time + timeoutSeconds;
            JellyMonoHelper.HelperGameObject.StartCoroutine(LoadCoroutine(url, timeout, promise, noCache));
            return promise;
        }

        static IEnumerator LoadCoroutine(string url, float timeout, Promise<WWW> promise, bool noCache = true)
        {
            // With noCache on, the current local time as an OLE Automation date is appended as a
            // query string, so calls made at different moments request different URLs.
            string targetUrl = noCache ? string.Format(NO_CACHE_URL_FORMAT, url, DateTime.Now.ToOADate()) : url;
            
            using (WWW www = new WWW(targetUrl))
            {
                bool didTimeOut = false;

                // Polls once per frame until the request finishes, reports an error, or a previous
                // frame found the deadline passed; after the loop, a timeout is checked before the
                // error text.
                while (!www.isDone && string.IsNullOrEmpty(www.error) && !didTimeOut)
                {
                    didTimeOut = Time.time > timeout;
                    yield return null;
                }

                if (didTimeOut)
                {
                    promise.Reject(new Exception(TIMED_OUT_ERROR));
                    yield break;
                }
                
                if (!string.IsNullOrEmpty(www.error))
                {
                    promise.Reject(new Exception(www.error));
                    yield break;
                }
                
                if (www.isDone)
                {
                    promise.Resolve(www);
                }
            }
        }

        #endregion
    }
}
