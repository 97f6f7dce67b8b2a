/*
 * Landmark_Police_Generated session event whose only extra field is a path tile ID.
 */
namespace BoardKings.Analytics.Events.Landmarks
{
    public class BKAnalyticsEventLandmarkPoliceDeployed : BaseBKAnalyticsSessionEvent
    {
        public int PathTileId { get; private set; }

        public BKAnalyticsEventLandmarkPoliceDeployed(int pathTileId)
        : base("Landmark_Police_Generated")
        {
            PathTileId = pathTileId;
        }
    }
}
