/*
 * News item for a reward earned when the acting player accepted an invite; the message names that
 * player's first name and the Energy in GainedResources, and analytics count one accepted invite.
 */
using BoardKings.Economy;
using BoardKings.News;
using BoardKings.Player;

namespace DataObjects.Player.Data.News
{
    public class InviterRewardNewsItem : BaseNewsItem
    {
        private readonly string INVITER_REWARD_INFO_TEXT = "You received {0} rolls for inviting {1}";

        public InviterRewardNewsItem(BasePlayer byWhom)
            : base(byWhom)
        {
        }

        #region Public Properties

        /// <summary>
        /// Not set by the constructor, so it must be assigned before GetInfoText reads its Energy.
        /// </summary>
        public BKResource GainedResources { get; set; }

        #endregion

        public override string GetInfoText()
        {
            return string.Format(INVITER_REWARD_INFO_TEXT, GainedResources.Energy, ByWhom.FirstName);
        }
        
        public override void UpdateNewsAnalyticParam(NewsAnalyticParams newsAnalyticParam)
        {
            newsAnalyticParam.IncreaseInviteAccepted();
        }
    }
}
