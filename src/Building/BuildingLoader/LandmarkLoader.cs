/*
 * Loads landmark prefabs from downloadable asset bundles and gives callers fresh, inactive copies
 * wrapped with offset data. LandmarkLoader keeps a cache of loaded prefabs and a map of in-flight
 * loads by id, so repeated or concurrent requests for one id share a single download.
 * LandmarkProvider does the fetching through a DLC manager. It first fetches one shared common
 * bundle, and it requests each landmark bundle only after that common promise resolves. Initialize
 * must run before any load, because it supplies the configuration and the base URL. Reset unloads
 * every bundle the provider registered and empties the prefab cache.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BoardKings.Building.BuildingLoader.AssetBundles;
using BoardKings.Game.Configuration;
using BoardKings.Landmarks.Data;
using BoardKings.LoginSettings;
using BoardKings.Logs;
using MideRel.Configuration.Interfaces;
using MideRel.DownloadableContent;
using MideRel.DownloadableContent.Data;
using MideRel.Logs;
using RSG;
using UnityEngine;

namespace BoardKings.Building.BuildingLoader
{
    /// <summary>
    /// Sits in front of LandmarkProvider, so that each id is downloaded once and each request still
    /// gets its own instance of the resulting prefab.
    /// </summary>
    public class LandmarkLoader : ILandmarkLoader
    {
        /// <summary>
        /// Created in the constructor; Initialize builds it again only if it is missing, and then
        /// configures it.
        /// </summary>
        private LandmarkProvider _provider;

        //Cach for loaded landmarks
        Dictionary<int, GameObject> landmarkDic = new Dictionary<int, GameObject>();

        // Pending, loaded landmarks
        Dictionary<int, IPromise<GameObject>> pendingLandmarkDic = new Dictionary<int, IPromise<GameObject>>();


        private LandmarkSettingsConfiguration _configuration;

        private const string LOGGER_PREFIX = "Landmarks";

        private IJellyLogger _logger;

        public LandmarkLoader()
        {
            _provider = new LandmarkProvider();
        }

        /// <summary>
        /// Must be called before LoadLandmark or LandmarkAvailable, because here the provider reads
        /// its landmark list, its common version and the bundle base URL.
        /// </summary>
        public void Initialize(IConfigurationManager configurationManager, IBKLoggingService BKLoggingService, LandmarkSettings settings)
        {
            _logger = BKLoggingService.GetLogger(LOGGER_PREFIX);

            _configuration = configurationManager.GetConfiguration<LandmarkSettingsConfiguration>();

            if (_provider == null)
            {
                _provider = new LandmarkProvider();
            }

            _provider.Initialize(configurationManager, settings);
        }

        /// <summary>
        /// Clears the prefab cache together with the provider's bundles. The provider unloads those
        /// bundles along with their loaded assets, and the cached prefabs come from them.
        /// </summary>
        public void Reset()
        {
            landmarkDic.Clear();
            _provider.Reset();
        }

        /// <summary>
        /// Whether we can load this landmark remotely.
        /// </summary>
        /// <returns><c>true</c>, if the landmark is available remotely, <c>false</c> otherwise.</returns>
        /// <param name="landmarkId">Landmark identifier.</param>
        public bool LandmarkAvailable(int landmarkId)
        {
            return _provider.LandmarkAvailable(landmarkId);
        }

        /// <summary>
        /// Takes one of three paths. A cached prefab resolves at once; an id that is already
        /// loading chains onto the pending promise; otherwise a new provider load starts and is
        /// recorded as pending. Every path clones the prefab for each caller. For example, two
        /// calls for id 7 made before its bundle arrives share one download, the prefab is cached
        /// once, and each call receives its own instance.
        /// </summary>
        public IPromise<ILoadedBuilding> LoadLandmark(int landmarkId)
        {
			if(landmarkDic.ContainsKey(landmarkId))
			{
				return Promise<ILoadedBuilding>.Resolved(GetLoadedLandmark(landmarkDic[landmarkId]));
			}

			var landmarkPromise = new Promise<ILoadedBuilding>();

			if(pendingLandmarkDic.ContainsKey(landmarkId))
			{
				// Joins the load already in progress, and fails with it.
				pendingLandmarkDic[landmarkId].Then(landmarkResource =>
				{
					landmarkPromise.Resolve(GetLoadedLandmark(landmarkResource));
				})
				.Catch(exception => landmarkPromise.Reject(exception));

				return landmarkPromise;
			}

			var currentLandmarkPromise = _provider.LoadLandmark(landmarkId);
			// Recorded before the handlers are attached, so the success or failure handler removes
			// it even when the provider promise settles right away.
			pendingLandmarkDic.Add(landmarkId, currentLandmarkPromise);

			// On failure, the id leaves the pending map, so a later request loads it again.
			currentLandmarkPromise.Then(landmarkResource =>
			{
				// The cache holds the prefab itself, not an instance, so later requests clone it
				// without downloading.
				landmarkDic.Add(landmarkId, landmarkResource);
				pendingLandmarkDic.Remove(landmarkId);

				landmarkPromise.Resolve(GetLoadedLandmark(landmarkResource));
			})
			.Catch(exception =>
			{
				pendingLandmarkDic.Remove(landmarkId);
				landmarkPromise.Reject(exception);
			});

			return landmarkPromise;
        }

        /// <summary>
        /// Clones the prefab, measures offsets on the clone, and returns the clone deactivated, so
        /// the caller decides when it appears.
        /// </summary>
        private ILoadedBuilding GetLoadedLandmark(GameObject landmarkResource)
        {
            var landmark = UnityEngine.Object.Instantiate<GameObject>(landmarkResource);
            var offsetData = OffsetGeneratingLoadedBuilding.GenerateBuildingOffset(landmark);

            landmark.SetActive(false);
            return new SimpleLoadedBuilding(landmark, offsetData);
        }
    }


    /// <summary>
    /// Downloads the common bundle and the per-landmark bundles through a DLC manager, and also
    /// serves as that manager's URL builder.
    /// </summary>
    public class LandmarkProvider : MideRel.DownloadableContent.Interfaces.IDlcUrlBuilder
    {
        /// <summary>
        /// Root of every landmark bundle URL: the base URL, then the platform, then Landmarks. For
        /// example, base B and platform P give "B/P/Landmarks/".
        /// </summary>
        private const string BUNDLE_ROOT_URL_FORMAT = "{0}/{1}/Landmarks/";
        private const string BUNDLE_ERROR_FORMAT = "Error for bundle {0}, {1}";
        private const string BUNDLE_COMMON_ERROR = "Failed in suppling common bundle";
        private const string COMMON_BUNDLE_NAME = "landmarks_common";

        //Configuration.
        private LandmarkSettingsConfiguration _configuration;

        /// <summary>
        /// DLC manager.
        /// </summary>
        private MideRel.DownloadableContent.Interfaces.IDlcManager _dlcManager;

        /// <summary>
        /// Asset bundle base URL.
        /// </summary>
        private string _assetBundleBaseUrl;

        /// <summary>
        /// Shared by all landmark loads, and each landmark bundle waits on it. It is null before
        /// the first load and after Reset.
        /// </summary>
        private Promise<BundlePackage> _commonPromise;

        /// <summary>
        /// Holds every bundle fetched successfully, common and landmark alike, so Reset can unload
        /// them.
        /// </summary>
        private List<AssetBundle> _bundlesToReset = new List<AssetBundle>();

        public LandmarkProvider()
        {
            // The manager is handed this provider, so it builds its URLs with BuildUrl.
            _dlcManager = new MideRel.DownloadableContent.DlcManager(this);
        }

        public void Initialize(IConfigurationManager configurationManager, LandmarkSettings settings)
        {
            //Assigning the configurations.
            _configuration = configurationManager.GetConfiguration<LandmarkSettingsConfiguration>();
            _assetBundleBaseUrl = configurationManager
                .GetConfiguration<BuildingLoaderAssetBundleConfiguration>().AssetBundleBaseUrl;
        }
		
        /// <summary>
        /// Unloads all bundles loaded by the provider.
        /// </summary>
        public void Reset()
        {
            for (int i = 0;  i < _bundlesToReset.Count; i++) 
            {
                // Unload(true) also destroys assets already loaded from the bundle, including
                // prefabs that LandmarkLoader has cached.
                _bundlesToReset[i].Unload (true);
            }

            // The common promise goes too, so the next load fetches the common bundle again.
            _bundlesToReset.Clear();
            _commonPromise = null;
        }

        /// <summary>
        /// Loads the landmarkId.
        /// </summary>
        /// <param name="landmarkId">Identifier.</param>
        public IPromise<GameObject> LoadLandmark(int landmarkId)
        {
            // The common bundle is requested once, and again after it failed.
            if (_commonPromise == null || _commonPromise.CurState == PromiseState.Rejected)
                LoadCommon ();

            var currentLandmarkData = GetLandmarkBundleData (landmarkId);

            return SetupLandmarkLoading(currentLandmarkData);
        }

        /// <summary>
        /// Loads the common bundle.
        /// </summary>
        private void LoadCommon()
        {
            // The field is set before the download starts. Landmark requests made in the meantime
            // therefore wait on this promise instead of starting a second common download.
            var commonPromise = new Promise<BundlePackage>();
            _commonPromise = commonPromise;

            var bundleParams = CreateCommonDownloadParams ();

            // The callback settles the local promise, so a download that finishes after Reset has
            // cleared the field still settles the promise it was made for.
            _dlcManager.GetBundlePackage<BundlePackage>(bundleParams,
                (package) =>
                {
                    // A timeout, any error text or a missing bundle counts as failure. For
                    // example, error "x" gives the message "Error for bundle landmarks_common, x".
                    // Only the common bundle logs its error; landmark failures only reject.
                    if (package.IsTimedout || !string.IsNullOrEmpty(package.Error) || package.AssetBundle == null)
                    {
                        var error = string.Format(BUNDLE_ERROR_FORMAT, bundleParams.BundleName, package.Error);
                        JalsaVio.Log(error, LogLevelType.Error);

                        commonPromise.Reject (new Exception (error));
                    }
                    else
                    {
                        // Registered before resolving, so Reset can unload it.
                        _bundlesToReset.Add(package.AssetBundle);
                        commonPromise.Resolve(package);
                    }
                }, false);
        }

        /// <summary>
        /// Setups the landmark loading.
        /// </summary>
        /// <param name="bundleData">Bundle data.</param>
        private IPromise<GameObject> SetupLandmarkLoading(LandmarkBundleData bundleData)
        {
            // Each landmark bundle is requested only after the common bundle resolves. If the
            // common bundle fails, every landmark waiting on it is rejected with that error, and
            // the next LoadLandmark call starts the common download again.
            var landmarkPromise = new Promise<GameObject>();
                _commonPromise.Then((package) =>
                {
                    InnerLoadLandmark(bundleData)
                    .Then((landmark) =>
                    {
                        landmarkPromise.Resolve(landmark);
                    })
                    .Catch((error) =>
                    {
                        landmarkPromise.Reject(error);
                    });
                })
                .Catch((error) =>
                {
                    landmarkPromise.Reject(error);
                });

            return landmarkPromise;
        }

        ///<summary>
        ///Inner loads the landmark.
        ///</summary>
        ///<param name="bundleData">Bundle data.</param>
        private IPromise<GameObject> InnerLoadLandmark(LandmarkBundleData bundleData)
        {
            var bundleParams = CreateBundleDownloadParams (bundleData);

            var buildingPromise = new Promise<GameObject>();
            _dlcManager.GetBundlePackage<BundlePackage>(bundleParams,
                (package) =>
                {
                    // Uses the same failure test as the common bundle, but the error only goes
                    // into the rejection.
                    if (package.IsTimedout || !string.IsNullOrEmpty(package.Error) || package.AssetBundle == null)
                    {
                        var error = string.Format(BUNDLE_ERROR_FORMAT, bundleData.AssetBundleName, package.Error);
                        buildingPromise.Reject(new Exception(error));
                    }
                    else
                    {
                        // The asset is looked up under the lowercased bundle name, the same
                        // lowercasing that CreateBundleDownloadParams applies. For example,
                        // AssetBundleName "Tower" gives bundle "tower" and asset "tower". An asset
                        // that is not a GameObject becomes null through the as cast.
                        var landmarkResource = package.AssetBundle.LoadAsset(bundleData.AssetBundleName.ToLower()) as GameObject;
                        buildingPromise.Resolve(landmarkResource);
						// The bundle stays loaded and is listed so that Reset unloads it later.
						_bundlesToReset.Add(package.AssetBundle);
                    }
                }, false);

            return buildingPromise;
        }

        /// <summary>
        /// bundleVersion takes no part in the URL. Only the server URL and the bundle name are
        /// joined, for example "B/P/Landmarks/" and "tower".
        /// </summary>
        public string BuildUrl(string serverUrl, string bundleName, int bundleVersion)
        {
            return Utils.UrlUtils.CombineUriToString(serverUrl, bundleName);
        }

        /// <summary>
        /// Whether we can load this landmark remotely.
        /// </summary>
        /// <returns><c>true</c>, if the landmark is available remotely, <c>false</c> otherwise.</returns>
        /// <param name="landmarkId">Landmark identifier.</param>
        public bool LandmarkAvailable(int landmarkId)
        {
            // True when RemoteLandmarks has an entry with this id, found by a linear search over
            // the configured list.
            return _configuration.RemoteLandmarks.FirstOrDefault((bundle) => { return bundle.Id == landmarkId; }) != null;
        }

        /// <summary>
        /// Creates the bundle download parameters.
        /// </summary>
        /// <returns>The bundle download parameters.</returns>
        /// <param name="bundleData">Bundle data.</param>
        private BundleDownloadParams CreateBundleDownloadParams(LandmarkBundleData bundleData)
        {   
            var bundleName = bundleData.AssetBundleName.ToLower();
            var bundleRootUrl = string.Format(BUNDLE_ROOT_URL_FORMAT, _assetBundleBaseUrl, Utils.BKPlatformUtils.GetPlatform());

            // The version comes from the landmark's own configuration entry.
            return new BundleDownloadParams(bundleRootUrl, bundleName, bundleData.Version, -1f, 0, false);
        }

        /// <summary>
        /// Creates the bundle download parameters for the common bundle.
        /// </summary>
        /// <returns>The bundle download parameters.</returns>
        private BundleDownloadParams CreateCommonDownloadParams()
        {
            var bundleName = COMMON_BUNDLE_NAME.ToLower();
            var bundleRootUrl = string.Format(BUNDLE_ROOT_URL_FORMAT, _assetBundleBaseUrl, Utils.BKPlatformUtils.GetPlatform());

            // The common bundle's version comes from CommonVersion in the landmark configuration.
            return new BundleDownloadParams(bundleRootUrl, bundleName, _configuration.CommonVersion, -1f, 0, false);
        }

        /// <summary>
        /// Gets the landmark bundle data.
        /// </summary>
        /// <returns>The landmark bundle data.</returns>
        private LandmarkBundleData GetLandmarkBundleData(int landmarkId)
        {
            // FirstOrDefault yields null for an id that is absent from RemoteLandmarks.
            return _configuration.RemoteLandmarks
                .FirstOrDefault((bundle) => { return bundle.Id == landmarkId; });
        }
    }
}
