/*
 * Records whether friend management was opened from Main or from Invite.
 */
namespace BoardKings.Analytics.Events
{
    public enum ManageFriendsTriggeredBy
    {
        Main,
        Invite
    }
}
