/*
 * Available is 0 and the default; Claimable and Claimed are 1 and 2.
 */
namespace BoardKings.LoginSettings
{
    public enum FriendInvitePrizeType
    {
        Available,
        Claimable,
        Claimed
    }
}
