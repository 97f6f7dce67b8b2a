/*
 * Landmark_Item_Buy session event for a landmark purchase: its class, bonus type stored as the
 * enum name, tile count, and the gem price paid.
 */
using System.ComponentModel;
using BoardKings.Landmarks.Data;

namespace BoardKings.Analytics.Events.Landmarks
{
    public class BKAnalyticsEventLandmarkItemBuy : BaseBKAnalyticsSessionEvent
    {
        public string LandmarkClass { get; set; }
        public string BonusType { get; private set; }
        public int LandmarkTiles { get; set; }
        public int PriceGems { get; set; }
        [DefaultValue(null)]
        public int? OriginalPriceGems { get; set; }

        public BKAnalyticsEventLandmarkItemBuy(string landmarkClass, LandmarkBonusType bonusType, int landmarkTiles, int priceGems, int? priceBeforeSale)
        : base("Landmark_Item_Buy")
        {
            LandmarkClass = landmarkClass;
            BonusType = bonusType.ToString();
            LandmarkTiles = landmarkTiles;
            PriceGems = priceGems;
            // A null pre-sale price leaves OriginalPriceGems out of the JSON.
            OriginalPriceGems = priceBeforeSale;
        }
    }
}
