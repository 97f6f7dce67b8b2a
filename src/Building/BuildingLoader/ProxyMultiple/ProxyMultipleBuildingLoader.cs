/*
 * Combines several loaders by handing each building to the first one, in array order, whose
 * availability is not Never. Availability, preload and load all go through that same selection, so
 * array order sets priority; PreloadAll is the only call sent to every loader. With no matching
 * loader, availability is Never, and preload and load return promises already rejected with the
 * building identifier.
 */
using System;
using MideRel.Logs;
using RSG;

namespace BoardKings.Building.BuildingLoader.ProxyMultiple
{
    public class ProxyMultipleBuildingLoader : IBuildingLoader
    {
        #region Constants

        private const string ERROR_NO_SUITABLE_BUILDING_LOADER_TEMPLATE = 
            "No suitable building loaders for this building: {0}";

        #endregion


        #region Dependencies

        private readonly IBuildingLoader[] _internalBuildingLoaders;
        private readonly IJellyLogger _logger;

        #endregion
        
        public ProxyMultipleBuildingLoader(IBuildingLoader[] internalBuildingLoaders, IJellyLogger logger)
        {
            _logger = logger;
            _internalBuildingLoaders = internalBuildingLoaders;
        }

        public BuildingAvailabilityType GetBuildingAvailability(BuildingData buildingData)
        {
            // Selecting a loader queries the availability of each earlier loader, so one call may
            // ask several loaders before it answers.
            IBuildingLoader internalBuildingLoader = GetInternalLoaderForBuilding(buildingData);
            if (internalBuildingLoader == null)
            {
                return BuildingAvailabilityType.Never;
            }

            return internalBuildingLoader.GetBuildingAvailability(buildingData);
        }

        public void PreloadAll()
        {
            // Forwarded to each loader in array order, including loaders that never match a given
            // building.
            foreach (var internalBuildingLoader in _internalBuildingLoaders)
            {
                internalBuildingLoader.PreloadAll();
            }
        }

        public IPromise PreloadBuilding(BuildingData buildingData)
        {
            IBuildingLoader internalBuildingLoader = GetInternalLoaderForBuilding(buildingData);
            // No loader found gives a rejected promise here, like LoadBuilding.
            if (internalBuildingLoader == null)
            {
                Promise failPromise = new Promise();
                string message = string.Format(ERROR_NO_SUITABLE_BUILDING_LOADER_TEMPLATE, 
                    buildingData.BuildingIdentifier);
                Exception exception = new Exception(message);
                failPromise.Reject(exception);
                return failPromise;
            }
            return internalBuildingLoader.PreloadBuilding(buildingData);
        }

        public IPromise<ILoadedBuilding> LoadBuilding(BuildingData buildingData)
        {
            IBuildingLoader internalBuildingLoader = GetInternalLoaderForBuilding(buildingData);
            if (internalBuildingLoader == null)
            {
                Promise<ILoadedBuilding> failPromise = new Promise<ILoadedBuilding>();
                string message = string.Format(ERROR_NO_SUITABLE_BUILDING_LOADER_TEMPLATE, 
                    buildingData.BuildingIdentifier);
                Exception exception = new Exception(message);
                failPromise.Reject(exception);
                return failPromise;
            }
            // Availability is queried again on every call; the chosen loader is not remembered
            // between calls.
            return internalBuildingLoader.LoadBuilding(buildingData);
        }

        private IBuildingLoader GetInternalLoaderForBuilding(BuildingData buildingData)
        {
            foreach (var internalBuildingLoader in _internalBuildingLoaders)
            {
                // as a general rule, return the first building loader that knows about the building. Assume it knows what it is doing
                if (internalBuildingLoader.GetBuildingAvailability(buildingData) != BuildingAvailabilityType.Never)
                {
                    return internalBuildingLoader;
                }
            }

            return null;
        }
    }
}
