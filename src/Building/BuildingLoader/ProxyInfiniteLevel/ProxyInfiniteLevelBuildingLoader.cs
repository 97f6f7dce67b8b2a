/*
 * Wraps another loader so a request for a level it cannot serve falls back to the highest lower
 * level it can serve. Every call first passes the data through GetBuildingLevelSafe and then
 * forwards it to the inner loader with the adjusted level.
 */
using MideRel.Logs;
using RSG;

namespace BoardKings.Building.BuildingLoader.ProxyInfiniteLevel
{
    public class ProxyInfiniteLevelBuildingLoader : IBuildingLoader
    {
        #region Dependencies

        private readonly IBuildingLoader _internalLoader;
        private readonly IJellyLogger _logger;

        #endregion


        public ProxyInfiniteLevelBuildingLoader(IBuildingLoader internalLoader, IJellyLogger logger)
        {
            _internalLoader = internalLoader;
            _logger = logger;
        }

        public void PreloadAll()
        {
            _internalLoader.PreloadAll();
        }

        public BuildingAvailabilityType GetBuildingAvailability(BuildingData buildingData)
        {
            BuildingData levelSafeBuilding = GetBuildingLevelSafe(buildingData);
            return _internalLoader.GetBuildingAvailability(levelSafeBuilding);
        }

        public IPromise PreloadBuilding(BuildingData buildingData)
        {
            BuildingData levelSafeBuilding = GetBuildingLevelSafe(buildingData);
            return _internalLoader.PreloadBuilding(levelSafeBuilding);
        }

        public IPromise<ILoadedBuilding> LoadBuilding(BuildingData buildingData)
        {
            BuildingData levelSafeBuilding = GetBuildingLevelSafe(buildingData);
            return _internalLoader.LoadBuilding(levelSafeBuilding);
        }

        private BuildingData GetBuildingLevelSafe(BuildingData buildingData)
        {
            bool indeedAvailable = _internalLoader.GetBuildingAvailability(buildingData) !=
                BuildingAvailabilityType.Never;
            if (indeedAvailable)
            {
                return buildingData;
            }

            // Level is lowered on the result of Clone(), not on the argument.
            BuildingData levelSafeBuilding = buildingData.Clone();
            // Steps the level down one at a time until the inner loader answers something other
            // than Never, or level 0 is reached. Example: level 7 with only five levels configured
            // tries 6, then 5, and stops at 5. If nothing fits, level 0 is passed on.
            while (_internalLoader.GetBuildingAvailability(levelSafeBuilding) ==
                BuildingAvailabilityType.Never && levelSafeBuilding.Level > 0)
            {
                levelSafeBuilding.Level -= 1;
            }

            return levelSafeBuilding;
        }
    }
}
