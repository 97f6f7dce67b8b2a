/*
 * Records that a friend was removed, carrying the removed user's id as Friend_Remove.
 */
using Newtonsoft.Json;

namespace BoardKings.Analytics.Events
{
	public class BKAnalyticsEventFriendRemoved : BaseBKAnalyticsSessionEvent
	{
		public BKAnalyticsEventFriendRemoved(string remoteUserID)
			: base("Friend_Remove")
		{
			RemoteUserID = remoteUserID;
		}

		public string RemoteUserID { get; private set; }
	}
}
