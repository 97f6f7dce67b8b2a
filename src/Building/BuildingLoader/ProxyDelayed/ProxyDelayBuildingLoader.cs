/*
 * Wraps another loader so each LoadBuilding call starts the inner load only after a random wait
 * between the configured minimum and maximum seconds. It then forwards the inner result or
 * failure. Availability reported as Immediately by the inner loader becomes Later, and
 * PreloadBuilding always rejects, since a delayed load cannot be guaranteed to be ready.
 */
using BoardKings.Utils.DelayDispatch;
using BoardKings.Utils.RSGPromiseExtensions;
using RSG;
using UnityEngine;

namespace BoardKings.Building.BuildingLoader.ProxyDelayed
{
    // class used to artificially delay building loading for mocking purposes
    public class ProxyDelayBuildingLoader : IBuildingLoader
    {
        #region Dependencies

        private readonly IBuildingLoader _internalBuildingLoader;
        private readonly IDelayedDispatcher _delayedDispatcher;

        #endregion

        #region Private variables

        private readonly float _minDelay;
        private readonly float _maxDelay;

        #endregion
        
        public ProxyDelayBuildingLoader(IBuildingLoader internalBuildingLoader, float minDelay, float maxDelay)
        {
            _internalBuildingLoader = internalBuildingLoader;
            // Each instance owns its own DelayedDispatcher.
            _delayedDispatcher = new DelayedDispatcher();
            _minDelay = minDelay;
            _maxDelay = maxDelay;
        }

        public void PreloadAll()
        {
            _internalBuildingLoader.PreloadAll();
        }

        public IPromise PreloadBuilding(BuildingData buildingData)
        {
            Promise promise = new Promise();
            promise.RejectWithGenericException("Delayed building loader can never assure building availability");
            return promise;
        }

        public BuildingAvailabilityType GetBuildingAvailability(BuildingData buildingData)
        {
            BuildingAvailabilityType originalResult = _internalBuildingLoader.GetBuildingAvailability(buildingData);
            // Never and Later pass through unchanged.
            if (originalResult == BuildingAvailabilityType.Immediately)
            {
                return BuildingAvailabilityType.Later;
            }
            return originalResult;
        }

        public IPromise<ILoadedBuilding> LoadBuilding(BuildingData buildingData)
        {
            Promise<ILoadedBuilding> delayedPromise = new Promise<ILoadedBuilding>();
            // Unity's float Random.Range includes both bounds: 0.5 and 2 give a delay from 0.5 to
            // 2 seconds.
            float delay = Random.Range(_minDelay, _maxDelay);
            _delayedDispatcher.Dispatch(() =>
            {
                // The inner load is only started when the dispatcher fires, not at call time.
                IPromise<ILoadedBuilding> internalPromise = _internalBuildingLoader.LoadBuilding(buildingData);
                internalPromise.Then(loadedBuilding =>
                {
                    delayedPromise.Resolve(loadedBuilding);
                });
                internalPromise.Catch(e =>
                {
                    delayedPromise.Reject(e);
                });
            }, delay);

            return delayedPromise;
        }
    }
}
