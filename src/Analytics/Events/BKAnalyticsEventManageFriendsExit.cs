/*
 * Records the manage-friends screen closing as ManageFriends_Screen_Close with the friend total,
 * the pending requests and the pending claims. The two pending counts declare 0 as their default
 * value.
 */
using System.ComponentModel;

namespace BoardKings.Analytics.Events
{
    public class BKAnalyticsEventManageFriendsExit : BaseBKAnalyticsSessionEvent
    {
        public enum TriggeredByType
        {
            Main,
            Invite
        }

        public BKAnalyticsEventManageFriendsExit(int totalFriends, int pendingRequests, int pendingClaims) : base("ManageFriends_Screen_Close")
        {
            TotalFriends = totalFriends;
            PendingRequests = pendingRequests;
            PendingClaims = pendingClaims;
        }

        public int TotalFriends { get; private set; }

        [DefaultValue(0)]
        public int PendingRequests { get; private set; }

        [DefaultValue(0)]
        public int PendingClaims { get; private set; }
    }
}
