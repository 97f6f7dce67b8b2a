/*
 * Records the invite-friends screen closing as InviteFriends_Screen_Close, carrying only the
 * player's friend total at that moment.
 */
namespace BoardKings.Analytics.Events
{
    public class BKAnalyticsEventInviteFriendsExit : BaseBKAnalyticsSessionEvent
    {
        public BKAnalyticsEventInviteFriendsExit(int totalFriends) : base("InviteFriends_Screen_Close")
        {
            TotalFriends = totalFriends;
        }

        public int TotalFriends { get; private set; }
    }
}
