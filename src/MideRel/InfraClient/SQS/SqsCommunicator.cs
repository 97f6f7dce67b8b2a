using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using MideRel.Logs;
using MideRel.Utils;
using UnityEngine;

namespace MideRel.InfraClient.SQS
{
	/// <summary>
	/// Posts messages to a queue endpoint with the queue's SendMessage action over the engine's WWW.
	/// The body is JSON {"Type", "Data"}; a missing url drops messages.
	/// </summary>
	public class SqsCommunicator : ISqsCommunicator
	{
		private const float TIMEOUT_SECS = 30f;

		public event Action HandlingReceivedMessage;
		public event Action HandledReceivedMessage;

		public IJellyLogger SqsLogger { get; private set; }
		public string Url { get; private set; }

		public SqsCommunicator(string url)
		{
			Url = url;
			SqsLogger = new UnityLogger("Sqs");
		}

		public void SendMessage(string queuePath, object message, string messageType, Action<bool> onComplete)
		{
			if (string.IsNullOrEmpty(Url))
			{
				SqsLogger.Log("No queue url, message dropped", LogLevelType.Warn);
				if (onComplete != null) onComplete(false);
				return;
			}

			// Joins with exactly one slash: Url "base/" and queuePath "/jobs" give "base/jobs"; an
			// empty queuePath posts to Url itself.
			string url = string.IsNullOrEmpty(queuePath) ? Url : Url.TrimEnd('/') + "/" + queuePath.TrimStart('/');
			string body = JsonUtil.Serialize(new Dictionary<string, object> { { "Type", messageType }, { "Data", message } });
			// Escaping the JSON keeps characters such as & and = from splitting the form fields.
			byte[] postData = Encoding.UTF8.GetBytes("Action=SendMessage&MessageBody=" + Uri.EscapeDataString(body));
			var headers = new Dictionary<string, string> { { "Content-Type", "application/x-www-form-urlencoded" } };
			JellyMonoHelper.HelperGameObject.StartCoroutine(Send(new WWW(url, postData, headers), onComplete));
		}

		private IEnumerator Send(WWW www, Action<bool> onComplete)
		{
			// Unscaled time, so a change to the time scale does not stretch the timeout.
			float deadline = Time.unscaledTime + TIMEOUT_SECS;
			while (!www.isDone && Time.unscaledTime < deadline)
			{
				yield return null;
			}

			if (HandlingReceivedMessage != null) HandlingReceivedMessage();
			// A request still running at the deadline counts as failed and is logged as "timeout".
			bool success = www.isDone && string.IsNullOrEmpty(www.error);
			if (!success)
			{
				SqsLogger.Log("Failed sending message: {0}", LogLevelType.Warn, www.isDone ? www.error : "timeout");
			}
			www.Dispose();
			// Both events fire on every outcome, failures included.
			if (HandledReceivedMessage != null) HandledReceivedMessage();
			if (onComplete != null) onComplete(success);
		}
	}
}
