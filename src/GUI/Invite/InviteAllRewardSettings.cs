/*
 * Settings holding a reward resource and a day count between rewards, both plain settable
 * properties with no checks.
 */
namespace BoardKings.GUI.Invite
{
    using BoardKings.Economy;

    public class InviteAllRewardSettings
    {
        public int TimeBetweenRewardsAfterInviteAllInDays { get; set; }
        public BKResource RewardForInviteAll { get; set; }
    }//class InviteAllRewardSettings
}//namespace BoardKings.GUI.Invite
