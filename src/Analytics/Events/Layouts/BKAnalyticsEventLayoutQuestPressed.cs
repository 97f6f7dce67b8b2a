/*
 * Session event End_Quest_Pressed holding two optional gem amounts: the first argument becomes
 * OriginalPriceGems and the second becomes PriceGems.
 */
namespace BoardKings.Analytics.Events.Layouts
{
    public class BKAnalyticsEventLayoutQuestPressed : BaseBKAnalyticsSessionEvent
    {
        public BKAnalyticsEventLayoutQuestPressed(int? gemsCost, int? gemsPaid) : base("End_Quest_Pressed") {
            OriginalPriceGems = gemsCost;
            PriceGems = gemsPaid;
        }

        public int? OriginalPriceGems { get; set; }
        public int? PriceGems { get; set; }
    }
}
