/*
 * Serves buildings from Resources in the editor instead of downloading asset bundles. Mapping
 * records are logged and registered at construction under a "1-id-level" key; availability is then
 * either Immediately or Never, preloading settles at once, and loading synchronously loads the
 * prefab named after the record's bundle, instantiates it and resolves with an
 * OffsetGeneratingLoadedBuilding. Subclasses restrict the building types by overriding
 * GetBuildingAvailability.
 */
using System.Collections.Generic;
using BoardKings.CustomTools.AssetBundles;
using BoardKings.Game.Configuration;
using BoardKings.Utils.RSGPromiseExtensions;
using MideRel.Logs;
using RSG;
using UnityEngine;

namespace BoardKings.Building.BuildingLoader.AssetBundles
{
    public abstract class EditorAssetBundleBaseBuildingLoader : IBuildingLoader
    {
        public const string LOGGER_PREFIX = "Editor Asset Bundle Building Loader";
        
        /// <summary>
        /// Three parts with the first fixed at 1, so id 3 at level 2 gives "1-3-2"; this differs
        /// from the runtime loader's "3-2" keys.
        /// </summary>
        private const string UNIQUE_BUILDING_ASSET_IDENTIFIER_TEMPLATE = "{0}-{1}-{2}";
        
        private readonly IJellyLogger _logger;
        private readonly BaseBuildingAssetBundleMappingRecord[] _assetBundleMappings;
        private readonly Dictionary<string, BaseBuildingAssetBundleMappingRecord> _availableBuildingAssetIdentifiers = new Dictionary<string, BaseBuildingAssetBundleMappingRecord>();

        /// <summary>
        /// Public construction always logs through a UnityLogger tagged with LOGGER_PREFIX.
        /// </summary>
        protected EditorAssetBundleBaseBuildingLoader(BaseBuildingAssetBundleMappingRecord[] assetBundleMappings) 
            : this(assetBundleMappings, new UnityLogger(LOGGER_PREFIX))
        {
        }
        
        private EditorAssetBundleBaseBuildingLoader(BaseBuildingAssetBundleMappingRecord[] assetBundleMappings, IJellyLogger logger)
        {
            _logger = logger;
            _assetBundleMappings = assetBundleMappings;

            foreach (var record in _assetBundleMappings)
            {
                _logger.Log($"Registered available asset bundle: {record.GetAssetBundleName()}");
                RegisterAvailableBuildingAsset(record);
            }
        }

        /// <summary>
        /// Nothing to fetch, since buildings come straight from Resources when loaded.
        /// </summary>
        public void PreloadAll()
        { }

        /// <summary>
        /// No Later state: a registered key is served immediately, anything else never.
        /// </summary>
        public virtual BuildingAvailabilityType GetBuildingAvailability(BuildingData buildingData)
        {
            var buildingAssetUniqueIdentifier = GetBuildingAssetUniqueIdentifier(buildingData);
            if (_availableBuildingAssetIdentifiers.ContainsKey(buildingAssetUniqueIdentifier))
            {
                return BuildingAvailabilityType.Immediately;
            }
            else
            {
                return BuildingAvailabilityType.Never;
            }
        }

        /// <summary>
        /// Settles synchronously: rejected for Never, otherwise resolved without touching
        /// Resources.
        /// </summary>
        public IPromise PreloadBuilding(BuildingData buildingData)
        {
            var preloadPromise = new Promise();
            
            // Skip preload attempts for buildings that shouldn't be downloaded/cached through this
            // loader.
            if(GetBuildingAvailability(buildingData) == BuildingAvailabilityType.Never)
            {
                preloadPromise.RejectWithGenericException("Cannot provide this building");
                return preloadPromise;
            }
            
            preloadPromise.Resolve();
            return preloadPromise;
        }

        /// <summary>
        /// Runs synchronously, so the returned promise is already settled when the caller gets it.
        /// </summary>
        public IPromise<ILoadedBuilding> LoadBuilding(BuildingData buildingData)
        {
            var buildingAssetUniqueIdentifier = GetBuildingAssetUniqueIdentifier(buildingData);
            var loadingPromise = new Promise<ILoadedBuilding>();
            
            // Skip load attempts for buildings that shouldn't be provided through this
            // loader.
            if(GetBuildingAvailability(buildingData) == BuildingAvailabilityType.Never)
            {
                loadingPromise.RejectWithGenericException<ILoadedBuilding>("Cannot provide this building");
                return loadingPromise;                
            }

            // Relies on the availability check above having returned early for keys that are not
            // registered; an unregistered key here would throw KeyNotFoundException.
            var assetBundleMappingRecord = _availableBuildingAssetIdentifiers[buildingAssetUniqueIdentifier];
            var assetBundleName = assetBundleMappingRecord.GetAssetBundleName();
            // The resource name is derived from the bundle name by the shared asset-bundle naming
            // helper, then BuildingUtils turns it into a Resources path.
            var assetBundleBuildingResourceName = BuildingAssetBundleSharedUtils.GetAssetBundleBuildingResourceName(assetBundleName);
            var buildingResourcePath = BuildingUtils.GetBuildingResourcePath(assetBundleBuildingResourceName);
            
            _logger.Log($"Going to load assetbundle building: {assetBundleMappingRecord.GetAssetBundleName()} from: {buildingResourcePath}");
            
            // This will get us the prefab GameObject
            var buildingPrefab = Resources.Load<GameObject>(buildingResourcePath);
            
            // Instantiates the whole object making it an instance and a standalone object in the scene
            var loadedBuildingGameObject = UnityEngine.Object.Instantiate(buildingPrefab);
            
            var loadedBuilding = new OffsetGeneratingLoadedBuilding(loadedBuildingGameObject);
            loadingPromise.Resolve(loadedBuilding);
            
            return loadingPromise;
        }
        
        /// <summary>
        /// Unlike the runtime loader, Dictionary.Add throws ArgumentException on a duplicate key,
        /// so two records with the same id and level fail construction.
        /// </summary>
        private void RegisterAvailableBuildingAsset(BaseBuildingAssetBundleMappingRecord assetBundleMappingRecord)
        {
            var buildingAssetUniqueIdentifier = GetBuildingAssetUniqueIdentifier(assetBundleMappingRecord);
            _availableBuildingAssetIdentifiers.Add(buildingAssetUniqueIdentifier, assetBundleMappingRecord);
        }

        private string GetBuildingAssetUniqueIdentifier(BuildingData buildingData)
        {
            // Type and SkinVariation map to a one-based id through the game configuration, as in
            // the runtime loader.
            byte buildingId = BoardKingsConfiguration.GetOneBasedBuildingId(buildingData.Type, buildingData.SkinVariation);
            return GetBuildingAssetUniqueIdentifier(buildingId, buildingData.Level);
        }
        
        private string GetBuildingAssetUniqueIdentifier(BaseBuildingAssetBundleMappingRecord assetBundleMappingRecord)
        {
            // Record ids and levels are cast to byte to match keys built from BuildingData.
            return GetBuildingAssetUniqueIdentifier((byte) assetBundleMappingRecord.BuildingId, (byte) assetBundleMappingRecord.Level);
        }

        private string GetBuildingAssetUniqueIdentifier(byte buildingId, int level)
        {
            return string.Format(UNIQUE_BUILDING_ASSET_IDENTIFIER_TEMPLATE, 1, buildingId, level);
        }
    }
}
