/*
 * Records a code sent to another user, carrying that user's id under the event name Code_Send.
 */
using Newtonsoft.Json;

namespace BoardKings.Analytics.Events
{
	public class BKAnalyticsEventCodeSend : BaseBKAnalyticsSessionEvent
	{

		public BKAnalyticsEventCodeSend(string remoteUserID)
			: base("Code_Send")
		{
			RemoteUserID = remoteUserID;
		}

		public string RemoteUserID { get; private set; }
	}
}
