/*
 * Keeps local notifications only as a list in memory: ScheduleLocalNotification appends to it,
 * ClearLocalNotifications empties it, and ScheduledNotifications exposes a read-only wrapper over
 * it. Initialize reads the sender id from Configuration for a log line and then answers through
 * the callback; timeoutSeconds is not used.
 */
using System;
using System.Collections.Generic;
using MideRel.Logs;
using MideRel.PushNotifications.Configuration;
using MideRel.PushNotifications.Events;
using MideRel.PushNotifications.Interfaces;

namespace MideRel.PushNotifications.Concrete
{
	/// <summary>
	/// Push service of the Android build. Local notifications are kept as scheduled; remote
	/// registration needs the messaging plugin's token, which this build does not get, so it is
	/// reported as failed.
	/// </summary>
	public class AndroidPushNotificationsService : IPushNotificationsService
	{
		private const string NO_REMOTE_REGISTRATION = "Remote notifications are not available";

		private readonly List<ScheduledNotification> _scheduledNotifications = new List<ScheduledNotification>();

		public PushNotificationsConfiguration Configuration { get; set; }

		public IList<ScheduledNotification> ScheduledNotifications
		{
			// AsReadOnly wraps the live list, so callers see later additions and clears but cannot
			// change the list themselves.
			get { return _scheduledNotifications.AsReadOnly(); }
		}

		public void Initialize(Action<InitializePushEventArgs> callback, float timeoutSeconds)
		{
			// Configuration may be null; the sender then reaches the log as null, which string
			// formatting shows as empty.
			string senderId = Configuration == null ? null : Configuration.GcmSenderId;
			JalsaVio.Log("Push registration for sender {0}: {1}", LogLevelType.Log, senderId, NO_REMOTE_REGISTRATION);
			if (callback != null)
			{
				// The callback runs before Initialize returns, whatever timeoutSeconds says.
				callback(new InitializePushEventArgs(true, false, null, NO_REMOTE_REGISTRATION));
			}
		}

		public void ScheduleLocalNotification(string title, string message, DateTime fireDate, string data)
		{
			// Duplicates are kept, and fireDate is not checked, so dates already past are accepted
			// too.
			_scheduledNotifications.Add(new ScheduledNotification(title, message, fireDate, data));
		}

		public void ClearLocalNotifications()
		{
			_scheduledNotifications.Clear();
		}

		public class ScheduledNotification
		{
			public ScheduledNotification(string title, string message, DateTime fireDate, string data)
			{
				Title = title;
				Message = message;
				FireDate = fireDate;
				Data = data;
			}

			public string Title { get; private set; }
			public string Message { get; private set; }
			public DateTime FireDate { get; private set; }
			public string Data { get; private set; }
		}
	}
}
