/*
 * Inviter is 0 and the default; Invitee is 1.
 */
namespace BoardKings.LoginSettings
{
    public enum FriendInviteRole
    {
        Inviter,
        Invitee
    }
}
