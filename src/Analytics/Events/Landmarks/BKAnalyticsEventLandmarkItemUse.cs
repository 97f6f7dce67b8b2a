/*
 * Landmark_Item_Use session event recording a landmark use by class and bonus type name, with its
 * tile count and the path tile and building IDs involved.
 */
using BoardKings.Landmarks.Data;

namespace BoardKings.Analytics.Events.Landmarks
{
    public class BKAnalyticsEventLandmarkItemUse : BaseBKAnalyticsSessionEvent
    {
        public string LandmarkClass { get; set; }
        public string BonusType { get; private set; }
        public int LandmarkTiles { get; set; }
        public int PathTileId { get; set; }
        public int BuildingId { get; set; }

        public BKAnalyticsEventLandmarkItemUse(string landmarkClass, LandmarkBonusType bonusType, int landmarkTiles, int pathTileId, int buildingId)
        : base("Landmark_Item_Use")
        {
            LandmarkClass = landmarkClass;
            BonusType = bonusType.ToString();
            LandmarkTiles = landmarkTiles;
            PathTileId = pathTileId;
            BuildingId = buildingId;
        }
    }
}
