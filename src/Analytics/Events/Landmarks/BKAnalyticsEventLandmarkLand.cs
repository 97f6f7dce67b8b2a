/*
 * Landmark_Land session event reporting a landing on a landmark, with its class, bonus type,
 * location, and the coins and rolls earned.
 */
using System.ComponentModel;
using BoardKings.Landmarks.Data;

namespace BoardKings.Analytics.Events.Landmarks
{
    public class BKAnalyticsEventLandmarkLand : BaseBKAnalyticsSessionEvent
    {
        public string LandmarkClass { get; set; }
        public string BonusType { get; private set; }
        public int PathTileId { get; set; }
        public int BuildingId { get; set; }
        [DefaultValue(null)]
        public long? TotalCoinsEarned { get; set; }
        [DefaultValue(null)]
        public int? TotalRollsEarned { get; set; }

        public BKAnalyticsEventLandmarkLand(string landmarkClass, LandmarkBonusType bonusType, int pathTileId, int buildingId, long totalCoinsEarned, int totalRollsEarned)
        : base("Landmark_Land")
        {
            LandmarkClass = landmarkClass;
            BonusType = bonusType.ToString();
            PathTileId = pathTileId;
            BuildingId = buildingId;
            // Zero earnings become null so the field is omitted, and the casts give the
            // conditional a nullable type. E.g. 0 coins drops TotalCoinsEarned, while 120 writes
            // 120.
            TotalCoinsEarned = totalCoinsEarned == 0 ? null : (long?) totalCoinsEarned;
            TotalRollsEarned = totalRollsEarned == 0 ? null : (int?) totalRollsEarned;
        }
    }
}
