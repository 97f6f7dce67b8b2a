/*
 * Assembles the game's building loader chain from configuration and forwards each of its public
 * calls to it. The innermost stage picks, per building, the first available loader from this list:
 * the regular-building asset bundle loader, the dependency-building asset bundle loader, the card
 * loader and the local Resources loader. The two bundle loaders are present only when bundle
 * loading is enabled. That selector is optionally wrapped in the memory cache, and the result is
 * always wrapped in the infinite-level proxy, so level clamping runs before the cache and the
 * selector see a request. All setup happens in the constructor, and the other methods only
 * delegate.
 */
using BoardKings.Building.BuildingLoader.Card;
using BoardKings.Logs;
using System.Collections.Generic;
using BoardKings.Building.BuildingLoader.AssetBundles;
using BoardKings.Building.BuildingLoader.Local;
using MideRel.DownloadableContent;
using MideRel.Logs;
using MideRel.Configuration.Interfaces;
using BoardKings.Building.BuildingLoader.ProxyCached;
using BoardKings.Building.BuildingLoader.ProxyInfiniteLevel;
using BoardKings.Building.BuildingLoader.ProxyMultiple;
using BoardKings.Game.Configuration;
using BoardKings.Building.BuildingLoader.ProxyDelayed;
using System.Linq;

namespace BoardKings.Building.BuildingLoader.Root
{
    public class BKRootBuildingLoader : IBuildingLoader
    {
        private readonly IConfigurationManager _configurationManager;
        private readonly IBKLoggingService _loggingService;

        private readonly IBuildingLoader _internalBuildingLoader;

        public BKRootBuildingLoader(IConfigurationManager configurationManager, IBKLoggingService loggingService)
        {
            _configurationManager = configurationManager;
            _loggingService = loggingService;

            // Each step below wraps the previous value, so the last assignment is the outermost
            // stage.
            IBuildingLoader rootBuildingLoader;

            // The regular and dependency bundle loaders are built independently, and either may be
            // null.
            IBuildingLoader assetBundleBuildingLoaderRegularBuildings = GetAssetBundleLoader(AssetBundleType.RegularBuildings);
            IBuildingLoader assetBundleBuildingLoaderDependencyBuildings = GetAssetBundleLoader(AssetBundleType.DependencyBuildings);

            IBuildingLoader localBuildingLoader = GetLocalBuildingLoader();
            CardBuildingLoader cardBuildingLoader = new CardBuildingLoader();

            List<IBuildingLoader> loaderList = new List<IBuildingLoader>();
            if (assetBundleBuildingLoaderRegularBuildings != null)
            {
                loaderList.Add(assetBundleBuildingLoaderRegularBuildings);
            }
            if (assetBundleBuildingLoaderDependencyBuildings != null)
            {
                loaderList.Add(assetBundleBuildingLoaderDependencyBuildings);
            }
            // The local loader goes last, so it only serves buildings that no bundle loader and
            // not the card loader report as available.
            loaderList.Add(cardBuildingLoader);
            loaderList.Add(localBuildingLoader);
            rootBuildingLoader = new ProxyMultipleBuildingLoader(loaderList.ToArray(),
                _loggingService.GetLogger("MultiBuildingLoader"));

            RootBuildingCacheConfiguration cacheConfiguration =
                _configurationManager.GetConfiguration<RootBuildingCacheConfiguration>();
            // Both the flag and a positive size are needed; a size of 0 skips the cache stage
            // entirely.
            if (cacheConfiguration.RootBuildingCacheEnabled && cacheConfiguration.MaxRootBuildingCacheSize > 0)
            {
                rootBuildingLoader = new ProxyCachedBuildingLoader(rootBuildingLoader,
                    cacheConfiguration.MaxRootBuildingCacheSize);
            }

            // Added last so it sits outermost; every public call below enters the chain here.
            rootBuildingLoader = new ProxyInfiniteLevelBuildingLoader(rootBuildingLoader,
                _loggingService.GetLogger("InfiniteLevelBuildingLoader"));

            _internalBuildingLoader = rootBuildingLoader;
        }

        public void PreloadAll()
        {
            _internalBuildingLoader.PreloadAll();
        }

        public BuildingAvailabilityType GetBuildingAvailability(BuildingData buildingData)
        {
            return _internalBuildingLoader.GetBuildingAvailability(buildingData);
        }

        public RSG.IPromise PreloadBuilding(BuildingData buildingData)
        {
            return _internalBuildingLoader.PreloadBuilding(buildingData);
        }

        public RSG.IPromise<ILoadedBuilding> LoadBuilding(BuildingData buildingData)
        {
            return _internalBuildingLoader.LoadBuilding(buildingData);
        }

        #region initialisation

        #region local

        private IBuildingLoader GetLocalBuildingLoader()
        {
            // The local loader reads building definitions from BoardKingsConfiguration.
            BoardKingsConfiguration configuration = _configurationManager.GetConfiguration<BoardKingsConfiguration>();
            IJellyLogger assetBundleBuildingLoaderLogger = _loggingService.GetLogger("LocalBuildingLoader");
            return new LocalBuildingLoader(configuration, assetBundleBuildingLoaderLogger);
        }

        #endregion

        #region asset bundle loader

        private IBuildingLoader GetAssetBundleLoader(AssetBundleType bundleType)
        {
            BuildingLoaderAssetBundleConfiguration buildingAssetBundleConfiguration = 
                _configurationManager.GetConfiguration<BuildingLoaderAssetBundleConfiguration>();

            // Returning null here drops this bundle loader from the list in the constructor.
            if (!buildingAssetBundleConfiguration.EnableLoadingFromAssetBundles)
            {
                return null;
            }

            IBuildingLoader loader;
            List<BaseBuildingAssetBundleMappingRecord> availableBundleRecords =
                GetAssetBundleMappingRecord(buildingAssetBundleConfiguration, bundleType);

            // A separate DlcManager is created for each bundle type.
            DlcManager dlcManager =
                new DlcManager(new BKDlcUrlBuilder());

            IJellyLogger assetBundleBuildingLoaderLogger =
                _loggingService.GetLogger("AssetBundleBuildingLoader");

            bool useMockAssetBundleLoader = false;
            loader = GetAssetBundleBuildingLoader(useMockAssetBundleLoader,
                buildingAssetBundleConfiguration, bundleType, availableBundleRecords,
                dlcManager, assetBundleBuildingLoaderLogger);
            return loader;
        }

        private List<BaseBuildingAssetBundleMappingRecord> GetAssetBundleMappingRecord(
            BuildingLoaderAssetBundleConfiguration configuration, AssetBundleType bundleType)
        {
            // Both mapping lists are cast to the shared base record type and copied into a new
            // list, so one code path serves both bundle types.
            return bundleType == AssetBundleType.DependencyBuildings ?
                configuration.DependencyBuildingAssetBundleMappings.Cast<BaseBuildingAssetBundleMappingRecord>().ToList() :
                configuration.RegularBuildingAssetBundleMappings.Cast<BaseBuildingAssetBundleMappingRecord>().ToList();
        }

        private IBuildingLoader GetAssetBundleBuildingLoader(bool useMockAssetBundleLoader,
            BuildingLoaderAssetBundleConfiguration configuration,
            AssetBundleType bundleType,
            List<BaseBuildingAssetBundleMappingRecord> availableBundleRecords,
            DlcManager dlcManager,
            IJellyLogger assetBundleBuildingLoaderLogger)
        {
            IBuildingLoader loader;
            // The mock path builds editor loaders from the mapping records alone, with no
            // DlcManager or base URL.
            if (useMockAssetBundleLoader)
            {
                if (bundleType == AssetBundleType.DependencyBuildings)
                {
                    loader = new EditorAssetBundleDependencyBuildingLoader(availableBundleRecords.ToArray());
                }
                else
                {
                    loader = new EditorAssetBundleRegularBuildingLoader(availableBundleRecords.ToArray());
                }

                // With a positive maximum, the editor loader is wrapped in
                // ProxyDelayBuildingLoader, whose PreloadBuilding always rejects.
                if (configuration.MaxMockDelaySeconds > 0)
                {
                    loader = new ProxyDelayBuildingLoader(loader, configuration.MinMockDelaySeconds,
                        configuration.MaxMockDelaySeconds);
                }
            }
            else
            {
                // The non-mock path gives each loader the shared base URL, its own folder name,
                // the mapping records and the logger.
                if (bundleType == AssetBundleType.DependencyBuildings)
                {
                    loader = new AssetBundleDependencyBuildingLoader(dlcManager,
                        configuration.AssetBundleBaseUrl,
                        configuration.DependencyBuildingsFolderName,
                        availableBundleRecords,
                        assetBundleBuildingLoaderLogger,
                        30f);
                }
                else
                {
                    loader = new AssetBundleRegularBuildingLoader(dlcManager,
                        configuration.AssetBundleBaseUrl,
                        configuration.RegularBuildingsFolderName,
                        availableBundleRecords,
                        assetBundleBuildingLoaderLogger,
                        30f);
                }
            }

            return loader;
        }

        #endregion

        #endregion
    }
}
