/*
 * Closed is 0, so a default bar state is closed.
 */
namespace BoardKings.Landmarks
{
    public enum LandmarkBarStateType
    {
        Closed,
        OpenFromMenu,
        OpenFromBuildingOnBuilding,
        OpenFromBuildingOnLandmark,
        PlacingShowAllQuest,
        RevertShowAllQuest
    }
}
