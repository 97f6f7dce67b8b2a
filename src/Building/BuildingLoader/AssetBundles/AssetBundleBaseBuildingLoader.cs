/*
 * Serves buildings from downloadable asset bundles through an IDlcManager. The constructor turns
 * mapping records into a lookup keyed by building id and level and fixes the bundle URL for the
 * current platform; every later call converts a BuildingData into that key, then into
 * BundleDownloadParams, and hands them to the DLC manager. Download callbacks settle RSG promises:
 * a successful load instantiates the bundle's building object and wraps it in an
 * OffsetGeneratingLoadedBuilding, while a failure is logged and rejected. Subclasses narrow which
 * building types are served by overriding GetBuildingAvailability.
 */
using System;
using System.Collections.Generic;
using BoardKings.Game.Configuration;
using BoardKings.Utils;
using BoardKings.Utils.Extensions;
using BoardKings.Utils.RSGPromiseExtensions;
using MideRel.DownloadableContent.Data;
using MideRel.DownloadableContent.Interfaces;
using MideRel.Logs;
using RSG;
using UnityEngine;

namespace BoardKings.Building.BuildingLoader.AssetBundles
{
    public abstract class AssetBundleBaseBuildingLoader : IBuildingLoader
    {
        /// <summary>
        /// Mapping records by "buildingId-level" key; filled only in the constructor, then read by
        /// availability checks and download parameter lookups.
        /// </summary>
        private Dictionary<string, BaseBuildingAssetBundleMappingRecord> _availableBuildingAssetIdentifiers = new Dictionary<string, BaseBuildingAssetBundleMappingRecord>();
        
        private const string ASSET_BUNDLE_URL_FORMAT = "{0}/{1}/{2}";
        
        /// <summary>
        /// Filled with the bundle error and its timed-out flag.
        /// </summary>
        private const string ERROR_DOWNLOAD_FAILED_TEMPLATE = "Download faild: {0}, Timeout: {1}";
        private const float DEFAULT_TIMEOUT_SECONDS = 30.0f;

        protected readonly IDlcManager _dlcManager;
        protected readonly string _assetBundleUrl;
        protected readonly float _downloadTimeout;
        protected readonly IJellyLogger _logger;

        protected AssetBundleBaseBuildingLoader(IDlcManager dlcManager, string baseUrl, string assetBundleFolderName, List<BaseBuildingAssetBundleMappingRecord> availableBundleRecords, IJellyLogger logger, float downloadTimeout = DEFAULT_TIMEOUT_SECONDS)
        {
            _dlcManager = dlcManager;
            _downloadTimeout = downloadTimeout;
            // Falls back to the shared internal logger when none is given.
            _logger = logger ?? JalsaVio.InternalLogger;

            // Records are registered before any lookup can run; duplicates are dropped with a
            // warning.
            foreach (var record in availableBundleRecords)
            {
                RegisterAvailableBuildingAsset(record);
            }
            
            // Base URL, platform name and folder joined by slashes, so each platform reads bundles
            // from its own folder.
            _assetBundleUrl = string.Format(ASSET_BUNDLE_URL_FORMAT, baseUrl, BKPlatformUtils.GetPlatform(), assetBundleFolderName);
        }

        /// <summary>
        /// Building id then level, e.g. id 3 at level 2 gives "3-2"; shared by registration and
        /// lookups so their keys match.
        /// </summary>
        protected string BuildingAssetIdentifierTemplate => "{0}-{1}";

        /// <summary>
        /// Requests every registered bundle with ignoreIfCached set and an empty callback, so no
        /// result is reported back to the caller.
        /// </summary>
        public void PreloadAll()
        {
            foreach (var record in _availableBuildingAssetIdentifiers.Values)
            {
                var bundleDownloadParams = GetBundleDownloadParamsForBuilding((byte) record.BuildingId, (byte) record.Level, true);
                _dlcManager.GetBundlePackage<BKBuildingAssetBundle>(bundleDownloadParams, bkBuildingAssetBundle => {}, false);
            }
        }

        /// <summary>
        /// Does not check availability first; the returned promise settles only when the DLC
        /// manager invokes the callback.
        /// </summary>
        public IPromise<ILoadedBuilding> LoadBuilding(BuildingData buildingData)
        {
            var loadingPromise = new Promise<ILoadedBuilding>();
            var bundleDownloadParams = GetBundleDownloadParamsForBuilding(buildingData);            
            _dlcManager.GetBundlePackage<BKBuildingAssetBundle>(bundleDownloadParams, bkBuildingAssetBundle =>
            {
                HandleDownloadPromise(buildingData, bkBuildingAssetBundle, loadingPromise);
            }, true);

            return loadingPromise;
        }

        /// <summary>
        /// Resolves once the bundle is downloaded, without instantiating anything; unmapped
        /// buildings are rejected immediately.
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
            
            var bundleDownloadParams = GetBundleDownloadParamsForBuilding(buildingData);
            _dlcManager.GetBundlePackage<BKBuildingAssetBundle>(bundleDownloadParams, bkBuildingAssetBundle =>
            {
                HandleAvailabilityPromise(bkBuildingAssetBundle, preloadPromise);
            }, true);

            return preloadPromise;
        }

        /// <summary>
        /// Checks in order: no mapping gives Never, a bundle already in the DLC cache gives
        /// Immediately, and a mapped but uncached bundle gives Later.
        /// </summary>
        public virtual BuildingAvailabilityType GetBuildingAvailability(BuildingData buildingData)
        {
            var bundleDownloadParams = GetBundleDownloadParamsForBuilding(buildingData);

            if (bundleDownloadParams == null)
            {
                return BuildingAvailabilityType.Never;
            }
            
            if (_dlcManager.IsBundleCached(bundleDownloadParams))
            {
                return BuildingAvailabilityType.Immediately;
            }

            var buildingAssetUniqueIdentifier = GetBuildingAssetUniqueIdentifier(buildingData);
            if (_availableBuildingAssetIdentifiers.ContainsKey(buildingAssetUniqueIdentifier))
            {
                return BuildingAvailabilityType.Later;
            }
            else
            {
                return BuildingAvailabilityType.Never;
            }
        }

        /// <summary>
        /// The first record for a key wins; a later duplicate only logs a warning naming its
        /// bundle.
        /// </summary>
        private void RegisterAvailableBuildingAsset(BaseBuildingAssetBundleMappingRecord assetBundleMappingRecord)
        {
            var buildingAssetUniqueIdentifier = GetBuildingAssetUniqueIdentifier(assetBundleMappingRecord);
            if (_availableBuildingAssetIdentifiers.ContainsKey(buildingAssetUniqueIdentifier))
            {
                _logger.Log($"Building asset bundle was specified twice for the same building: {assetBundleMappingRecord.GetAssetBundleName()}", LogLevelType.Warn);
                return;
            }

            _availableBuildingAssetIdentifiers.Add(buildingAssetUniqueIdentifier, assetBundleMappingRecord);
        }

        /// <summary>
        /// The error text carries both the bundle error and whether it timed out, and is logged
        /// before the promise is rejected.
        /// </summary>
        private void HandleAvailabilityPromise(BKBuildingAssetBundle bkBuildingAssetBundle, Promise promiseToHandle)
        {
            if (bkBuildingAssetBundle.IsDownloadedSuccessfully)
            {
                promiseToHandle.Resolve();
            }
            else
            {
                var errorMessage = string.Format(ERROR_DOWNLOAD_FAILED_TEMPLATE, bkBuildingAssetBundle.Error, bkBuildingAssetBundle.IsTimedout);
                _logger.Log(errorMessage, LogLevelType.Error);
                promiseToHandle.RejectWithGenericException(errorMessage);
            }
        }
        
        /// <summary>
        /// On success the caller receives a fresh instance of the bundle's building object wrapped
        /// in OffsetGeneratingLoadedBuilding; on failure the same error text as preloading is
        /// logged and the promise is rejected.
        /// </summary>
        private void HandleDownloadPromise(BuildingData buildingData, BKBuildingAssetBundle bkBuildingAssetBundle, Promise<ILoadedBuilding> promiseToHandle)
        {
            if (bkBuildingAssetBundle.IsDownloadedSuccessfully)
            {
                // Instantiates the whole object making it an instance and a standalone object in the scene
                var loadedBuildingGameObject = UnityEngine.Object.Instantiate(bkBuildingAssetBundle.BuildingGameObject);
            
                var loadedBuilding = new OffsetGeneratingLoadedBuilding(loadedBuildingGameObject);
                promiseToHandle.Resolve(loadedBuilding);
            }
            else
            {
                var errorMessage = string.Format(ERROR_DOWNLOAD_FAILED_TEMPLATE, bkBuildingAssetBundle.Error, bkBuildingAssetBundle.IsTimedout);
                _logger.Log(errorMessage, LogLevelType.Error);
                promiseToHandle.RejectWithGenericException<ILoadedBuilding>(errorMessage);
            }
        }

        /// <summary>
        /// The one-based building id depends on both Type and SkinVariation, resolved through the
        /// game configuration.
        /// </summary>
        private string GetBuildingAssetUniqueIdentifier(BuildingData buildingData)
        {
            byte buildingId = BoardKingsConfiguration.GetOneBasedBuildingId(buildingData.Type, buildingData.SkinVariation);
            return GetBuildingAssetUniqueIdentifier(buildingId, buildingData.Level);
        }
        
        /// <summary>
        /// Record ids and levels are cast to byte to share the key format with keys built from
        /// BuildingData.
        /// </summary>
        private string GetBuildingAssetUniqueIdentifier(BaseBuildingAssetBundleMappingRecord assetBundleMappingRecord)
        {
            return GetBuildingAssetUniqueIdentifier((byte)assetBundleMappingRecord.BuildingId, (byte)assetBundleMappingRecord.Level);
        }

        private string GetBuildingAssetUniqueIdentifier(byte buildingId, int level)
        {
            return string.Format(BuildingAssetIdentifierTemplate, buildingId, level);
        }

        private BundleDownloadParams GetBundleDownloadParamsForBuilding(BuildingData buildingData)
        {
            byte buildingId = BoardKingsConfiguration.GetOneBasedBuildingId(buildingData.Type, buildingData.SkinVariation);
            return GetBundleDownloadParamsForBuilding(buildingId, buildingData.Level);
        }
        
        /// <summary>
        /// Returns null when no record matches the key, which GetBuildingAvailability reports as
        /// Never; otherwise uses the record's bundle name and version, this loader's URL and
        /// timeout, 0 for the next argument, and the caller's ignoreIfCached flag.
        /// </summary>
        private BundleDownloadParams GetBundleDownloadParamsForBuilding(byte buildingId, int level, bool ignoreIfCached = false)
        {
            var buildingAssetUniqueIdentifier = GetBuildingAssetUniqueIdentifier(buildingId, level);
            if (!_availableBuildingAssetIdentifiers.TryGetValue(buildingAssetUniqueIdentifier, out var bundleMapping))
            {
                return null;
            }
            
            var assetBundleName = bundleMapping.GetAssetBundleName();
            return new BundleDownloadParams(_assetBundleUrl, assetBundleName, bundleMapping.AssetBundleVersion, _downloadTimeout, 0, ignoreIfCached);
        }
    }
}
