/*
 * News item for a broken piggy bank and the cash taken from it; the message shows the Keys amount
 * of the stolen resources in short suffixed form.
 */
using BoardKings.Economy;
using BoardKings.News;
using BoardKings.Player;
using BoardKings.Utils;

namespace DataObjects.Player.Data.News
{
    public class PiggyBankStealNewsItem : BaseNewsItem
    {
        private readonly string PIGGY_STEAL_INFO_TEXT = "Destroyed your Piggy & stole {0} cash";

        public PiggyBankStealNewsItem(BasePlayer byWhom, BKResource stolenResources)
            : base(byWhom)
        {
            StolenResources = stolenResources;
        }

        #region Public Properties

        public BKResource StolenResources { get; set; }
        #endregion

        public override string GetInfoText()
        {
            return string.Format(
                PIGGY_STEAL_INFO_TEXT, StringFormattingUtils.GetShortSuffixedNumberDisplay(StolenResources.Keys));
        }

        public override void UpdateNewsAnalyticParam(NewsAnalyticParams newsAnalyticParam)
        {
            // The Keys amount goes into the PiggyBroken total, kept apart from the Stolen total
            // that the other steal item feeds.
            newsAnalyticParam.IncreaseBuildingsPiggyBroken(StolenResources.Keys);
        }
    }
}
