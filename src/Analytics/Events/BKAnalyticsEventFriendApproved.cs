/*
 * Records that another user's friend request was approved, carrying that user's id as
 * Friend_Approved.
 */
using Newtonsoft.Json;

namespace BoardKings.Analytics.Events
{
	public class BKAnalyticsEventFriendApproved : BaseBKAnalyticsSessionEvent
	{
		public BKAnalyticsEventFriendApproved(string remoteUserID)
			: base("Friend_Approved")
		{
			RemoteUserID = remoteUserID;
		}

		public string RemoteUserID { get; private set; }
	}
}
