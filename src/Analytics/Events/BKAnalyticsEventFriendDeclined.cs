/*
 * Records that another user's friend request was declined, carrying that user's id as
 * Friend_Declined.
 */
using Newtonsoft.Json;

namespace BoardKings.Analytics.Events
{
	public class BKAnalyticsEventFriendDeclined : BaseBKAnalyticsSessionEvent
	{
		public BKAnalyticsEventFriendDeclined(string remoteUserID)
			: base("Friend_Declined")
		{
			RemoteUserID = remoteUserID;
		}

		public string RemoteUserID { get; private set; }
	}
}
