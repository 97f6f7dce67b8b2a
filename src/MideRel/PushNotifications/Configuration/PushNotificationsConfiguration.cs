/*
 * Configurable push notification settings holding a single GcmSenderId string, set after
 * construction.
 */
using MideRel.Configuration.Interfaces;

namespace MideRel.PushNotifications.Configuration
{
	public class PushNotificationsConfiguration : IConfigurable
	{
		public PushNotificationsConfiguration()
		{
		}
		
		public string GcmSenderId { get; set; }
	}
}
