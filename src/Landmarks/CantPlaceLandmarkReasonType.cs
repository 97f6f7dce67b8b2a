/*
 * None is the last member, with value 10, so a zero or default value reads as
 * BuildingIsAlreadyLandmark rather than None.
 */
namespace BoardKings.Landmarks
{
    public enum CantPlaceLandmarkReasonType
    {
        BuildingIsAlreadyLandmark,
        LandmarkCapacityReached,
        BuildingIsModified,
        BuildingDamaged,
        BuildingDestroyed,
        BuildingOccupyed,
        LandmarkDamaged,
        LandmarkDestroyed,
        LandmarkOccupyed,
        BuildingQuickExpanding,
        None
    }
}
