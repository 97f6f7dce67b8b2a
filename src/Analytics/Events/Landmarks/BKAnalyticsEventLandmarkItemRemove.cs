/*
 * Landmark_Item_Remove session event describing a removed landmark. It records the class, the
 * bonus type and trigger as enum names, the tiles it covered, the path tile and building IDs, and
 * the gem price.
 */
using BoardKings.Landmarks.Data;

namespace BoardKings.Analytics.Events.Landmarks
{
    public class BKAnalyticsEventLandmarkItemRemove : BaseBKAnalyticsSessionEvent
    {
        public string LandmarkClass { get; set; }
        public string BonusType { get; private set; }
        public string TriggeredBy { get; private set; }
        public int LandmarkTiles { get; set; }
        public int PathTileId { get; set; }
        public int BuildingId { get; set; }
        public int PriceGems { get; set; }

        public BKAnalyticsEventLandmarkItemRemove(string landmarkClass, LandmarkBonusType bonusType, BKAnalyticsLandmarkRemoveTriggerType triggeredBy, int landmarkTiles, int pathTileId, int buildingId, int priceGems)
        : base("Landmark_Item_Remove")
        {
            LandmarkClass = landmarkClass;
            BonusType = bonusType.ToString();
            // Enum names are stored as strings so the JSON carries names, not numbers.
            TriggeredBy = triggeredBy.ToString();
            LandmarkTiles = landmarkTiles;
            PathTileId = pathTileId;
            BuildingId = buildingId;
            PriceGems = priceGems;
        }
    }
}
