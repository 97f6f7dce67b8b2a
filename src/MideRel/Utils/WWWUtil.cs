using System;
using System.Collections;
using MideRel.Logs;
using UnityEngine;
using MideRel.Coroutines.Yields.ConcereteYields;

namespace MideRel.Utils
{
	public static class WWWUtil
	{
		public static IEnumerator LoadTextFromWeb(string url, float timeoutSeconds = 15)
		{
			var wwwLoader = new WWW(url);
			yield return new WaitForWWW(wwwLoader, timeoutSeconds);

			if(wwwLoader.error != null)
			{
				JalsaVio.Log(string.Format("Received error on {0}!\n{1}", url, wwwLoader.error), LogLevelType.Error);
				yield return FinishedLoad(wwwLoader);
				yield break;
			}

			if(!wwwLoader.isDone)
			{
				Debug.Log(String.Format("Timeout retrieving {0}.", url));
				yield return FinishedLoad(wwwLoader);
				yield break;
			}
			yield return FinishedLoad(wwwLoader);
		}

		public static IEnumerator WaitForWww(WWW www, float timeout = 0)
		{
			if (www == null)
			{
				yield break;
			}
			// A timeout of 0 or less means wait until the request is done or failed. For example,
			// a timeout of 5 at Time.time 10 gives up once the time passes 15.
			float absoluteTimeout = Time.time + timeout;
			while (!www.isDone && www.error == null)
			{
				if (timeout > 0 && (Time.time > absoluteTimeout))
				{
					yield break;
				}
				else
				{
					yield return null;
				}
			}
		}

		private static IEnumerator FinishedLoad(WWW www)
		{
			string result = null;
			if(www != null)
			{
				if(www.isDone && string.IsNullOrEmpty(www.error))
				{
					result = www.text;
				}
				www.Dispose();
			}
			yield return result;
		}
	}
}
