/*
 * Loader for card buildings, which have no visual: only BuildingType.Card is available,
 * immediately, preloading always resolves, and loading resolves with the shared
 * EmptyLoadedBuilding.
 */
using MideRel.Utils;
using RSG;
using UnityEngine;

namespace BoardKings.Building.BuildingLoader.Card
{
    public class CardBuildingLoader : IBuildingLoader
    {
        /// <summary>
        /// Resolves for every building, without checking the type.
        /// </summary>
        public IPromise PreloadBuilding(BuildingData buildingData)
        {
            var preloadPromise = new Promise();
            preloadPromise.Resolve();
            return preloadPromise;
        }

        public BuildingAvailabilityType GetBuildingAvailability(BuildingData buildingData)
        {
            if(buildingData.Type != BuildingType.Card)
            {
                return BuildingAvailabilityType.Never;
            }
            
            return BuildingAvailabilityType.Immediately;
        }

        /// <summary>
        /// Does not check the type; any building gets the empty result, already resolved.
        /// </summary>
        public IPromise<ILoadedBuilding> LoadBuilding(BuildingData buildingData)
        {
            var loadingPromise = new Promise<ILoadedBuilding>();
            loadingPromise.Resolve(EmptyLoadedBuilding.Default);
            
            return loadingPromise;
        }

        public void PreloadAll()
        { }
    }
}
