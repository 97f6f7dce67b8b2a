/*
 * Records the manage-friends screen opening as ManageFriends_Screen_Open. It stores the
 * ManageFriendsTriggeredBy source as its member name, the pending request count and the friend
 * total.
 */
using System.ComponentModel;

namespace BoardKings.Analytics.Events
{
    public class BKAnalyticsEventManageFriendsEnter : BaseBKAnalyticsSessionEvent
    {
        public BKAnalyticsEventManageFriendsEnter(ManageFriendsTriggeredBy triggeredBy, int pendingRequests, int totalFriends) : base("ManageFriends_Screen_Open")
        {
            TriggeredBy = triggeredBy.ToString();
            PendingRequests = pendingRequests;
            TotalFriends = totalFriends;
        }

        public string TriggeredBy { get; private set; }

        [DefaultValue(0)]
        public int PendingRequests { get; private set; }

        public int TotalFriends { get; private set; }
    }
}
