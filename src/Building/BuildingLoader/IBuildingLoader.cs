/*
 * Loads building assets: availability is reported as immediate, later or never, and buildings are
 * preloaded all at once or singly and loaded behind promises.
 */
using RSG;

namespace BoardKings.Building.BuildingLoader
{
    public enum BuildingAvailabilityType
    {
        Immediately,
        Later,
        Never
    }

    public interface IBuildingLoader
    {
        void PreloadAll();

        BuildingAvailabilityType GetBuildingAvailability(BuildingData buildingData);

        IPromise PreloadBuilding(BuildingData buildingData);

        IPromise<ILoadedBuilding> LoadBuilding(BuildingData buildingData);
    }
}
