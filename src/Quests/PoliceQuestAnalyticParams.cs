/*
 * A plain data object holding a nullable purchase-success flag and a gem price.
 */
using BoardKings.Quests;

namespace BoardKings.Quests
{
    public class PoliceQuestAnalyticParams
    {
        public bool? DidPurchaseSuccess { get; set; }
        public int PriceInGems { get; set; }
    }
}
