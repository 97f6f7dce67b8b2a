using System;
using MideRel.PushNotifications.Events;

namespace MideRel.PushNotifications.Interfaces
{
	public interface IPushNotificationsService
	{
		/// <summary>
		/// Registers for local and remote notifications; the callback runs once, at the latest when
		/// timeoutSeconds have passed.
		/// </summary>
		void Initialize(Action<InitializePushEventArgs> callback, float timeoutSeconds);

		void ScheduleLocalNotification(string title, string message, DateTime fireDate, string data);
		void ClearLocalNotifications();
	}
}
