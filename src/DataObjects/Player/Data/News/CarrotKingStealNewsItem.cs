/*
 * News item for cash taken from the player, holding the stolen resources; the message shows their
 * Keys amount in short suffixed form and analytics add that same amount to the stolen total.
 */
using BoardKings.Economy;
using BoardKings.News;
using BoardKings.Player;
using BoardKings.Utils;

namespace DataObjects.Player.Data.News
{
    public class CarrotKingStealNewsItem : BaseNewsItem
    {
        private readonly string KING_STEAL_INFO_TEXT = "Stole {0} cash from you";

        public CarrotKingStealNewsItem(BasePlayer byWhom, BKResource stolenResources)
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
                KING_STEAL_INFO_TEXT, StringFormattingUtils.GetShortSuffixedNumberDisplay(StolenResources.Keys));
        }

        public override void UpdateNewsAnalyticParam(NewsAnalyticParams newsAnalyticParam)
        {
            // Adds the raw Keys amount, not the formatted text, so NewsAnalyticParams.Stolen sums
            // real amounts across items.
            newsAnalyticParam.IncreaseBuildingsStolen(StolenResources.Keys);
        }
    }
}
