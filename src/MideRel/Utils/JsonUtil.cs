/*
 * Wraps Newtonsoft.Json serialization so that failures are logged with the input and stack trace
 * instead of thrown. The synchronous methods return null on failure. The async ones run the work
 * on a thread started through Loom and poll it from a coroutine once per frame. They then hand
 * back the result through a callback or as the coroutine's last yielded value, which is null on
 * failure.
 */
using System;
using System.Collections;
using System.Threading;
using MideRel.Coroutines.Yields.ConcereteYields;
using Newtonsoft.Json;
using UnityEngine;

namespace MideRel.Utils
{
	public static class JsonUtil
	{
		public static IEnumerator DeserializeAsync(string data, Action<object> callback)
		{
			// Without a callback there is nowhere to deliver the result, so no thread is started.
			if (callback == null)
			{
				yield break;
			}
			Exception error = null;
			object result = null;
			Thread thread = Loom.StartSingleThread(() =>
			{
				try
				{
					result = JsonConvert.DeserializeObject(data);
				}
				catch (Exception ex)
				{
					error = ex;
				}
			}, System.Threading.ThreadPriority.Normal, true);
			// The loop also ends when the thread has died. A parse that ends with a null result,
			// as for the JSON text null, therefore does not keep the coroutine waiting forever.
			while (thread.IsAlive && result == null && error == null)
			{
				yield return new WaitForEndOfFrame();
			}
			if (error != null)
			{
				Debug.LogError(string.Format("{0}\n\n{1}\n{2}", data, error.Message, error.StackTrace));
			}
			// The callback runs even after an error and then receives null.
			callback(result);
		}

		public static IEnumerator DeserializeAsync<T>(string data) where T : class
		{
			Exception error = null;
			T result = null;
			Thread thread = Loom.StartSingleThread(() =>
			{
				try
				{
					result = JsonConvert.DeserializeObject<T>(data);
				}
				catch (Exception ex)
				{
					error = ex;
				}
			}, System.Threading.ThreadPriority.Normal, true);
			while (thread.IsAlive && result == null && error == null)
			{
				yield return new WaitForFrame();
			}
			if (error != null)
			{
				Debug.LogError(string.Format("{0}\n\n{1}\n{2}", data, error.Message, error.StackTrace));
			}
			// Callers read the object from the enumerator's Current after this final yield. After
			// an error it is null.
			yield return result;
		}

		public static object Deserialize(string data, Type targetType)
		{
			Exception error = null;
			object result = null;
			try
			{
				result = JsonConvert.DeserializeObject(data, targetType);
			}
			catch (Exception ex)
			{
				error = ex;
			}
			if (error != null)
			{
				Debug.LogError(string.Format("{0}\n\n{1}\n{2}", data, error.Message, error.StackTrace));
			}
			return result;
		}

		/// <summary>
		/// T is limited to classes so that null can stand for a failed parse.
		/// </summary>
		public static T Deserialize<T>(string data) where T : class
		{
			Exception error = null;
			T result = null;
			try
			{
				result = JsonConvert.DeserializeObject<T>(data);
			}
			catch (Exception ex)
			{
				error = ex;
			}
			if (error != null)
			{
				Debug.LogError(string.Format("{0}\n\n{1}\n{2}", data, error.Message, error.StackTrace));
			}
			return result;
		}

		public static IEnumerator SerializeAsync(object toSerialize)
		{
			Exception error = null;
			string result = null;
			Thread thread = Loom.StartSingleThread(() =>
			{
				try
				{
					result = JsonConvert.SerializeObject(toSerialize);
				}
				catch (Exception ex)
				{
					error = ex;
				}
			}, System.Threading.ThreadPriority.Normal, true);
			while (thread.IsAlive && result == null && error == null)
			{
				yield return new WaitForFrame();
			}
			if (error != null)
			{
				Debug.LogError(string.Format("{0}\n\n{1}\n{2}", toSerialize, error.Message, error.StackTrace));
			}
			yield return result;
		}


		public static string Serialize(object toSerialize)
		{
			Exception error = null;
			string result = null;
			try
			{
				result = JsonConvert.SerializeObject(toSerialize);
			}
			catch (Exception ex)
			{
				error = ex;
			}
			if (error != null)
			{
				Debug.LogError(string.Format("{0}\n\n{1}\n{2}", toSerialize, error.Message, error.StackTrace));
				return null;
			}
			else
			{
				return result;
			}
		}
	}
}
