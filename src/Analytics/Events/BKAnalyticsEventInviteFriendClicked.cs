/*
 * Records an invite-friend click as InviteFriends_Clicked with the link ID and the screen it came
 * from. The nested TriggeredByType lists the allowed sources and is stored by member name, so
 * OutOfRolls becomes "OutOfRolls".
 */
namespace BoardKings.Analytics.Events
{
    public class BKAnalyticsEventInviteFriendClicked : BaseBKAnalyticsSessionEvent
    {
        public enum TriggeredByType
        {
            InviteFriendsScreen,
            ManageFriendsScreen,
            Travel,
            Leaderboard,
            OutOfRolls
        }

        public BKAnalyticsEventInviteFriendClicked(string linkId, TriggeredByType triggeredBy) : base("InviteFriends_Clicked")
        {
            LinkID = linkId;
            TriggeredBy = triggeredBy.ToString();
        }

        public string LinkID { get; private set; }
        public string TriggeredBy { get; private set; }
    }
}
