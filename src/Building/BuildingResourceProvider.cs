/*
 * Loads and pools the game objects that show buildings on the board: building and landmark models,
 * for-sale signs, take-back animations and rubble. InitializePreLogin reads configuration, fills
 * the object pools and creates the building loader. InitializePostLogin creates or re-initializes
 * the landmark loader that landmark requests need. Loaded houses and rubble take the current board
 * skin, which is stored whenever an ApplyNewThemeSignal promise resolves; dependencies take fixed
 * materials. WaitForBuildingImmediateAvailability runs a coroutine that preloads a set of
 * buildings and settles a promise when all are immediately available or a timeout passes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using BoardKings.Building.BuildingLoader;
using BoardKings.Building.BuildingLoader.Root;
using BoardKings.Economy;
using BoardKings.Game.Configuration;
using BoardKings.Landmarks;
using BoardKings.Layouts.Definitions;
using BoardKings.Logs;
using BoardKings.LoginSettings;
using BoardKings.Themes.Data;
using BoardKings.Themes.Signals;
using BoardKings.Utils;
using BoardKings.Utils.StrangeIoc.ApplicationLifecycle.Signals;
using MideRel.Configuration.Interfaces;
using MideRel.Logs;
using MideRel.Utils;
using RSG;
using UnityEngine;
using BoardKings.Utils.RSGPromiseExtensions;

namespace BoardKings.Building
{
    public class BuildingResourceProvider : IBuildingResourceProvider
    {
        private const string FAILED_TO_LOAD_BUILDING = "Failed to load building: {0}";
        private const string NO_REMOTE_LANDMARK_ERROR = "Did not find remote landmark {0}";
        /// <summary>
        /// World index used both for the piggy bank level count and for the building configuration
        /// lookup.
        /// </summary>
        private const int DEPENDENCY_WORLD_INDEX = 0;
        /// <summary>
        /// Number of house debris prefabs, and the exclusive upper bound when one is picked at
        /// random.
        /// </summary>
        private const int HOUSE_RUBBLE_COUNT = 3;

        /// <summary>
        /// One broken piggy bank prefab per piggy level, indexed by level minus one.
        /// </summary>
        private GameObject[] _piggyRubbleLevels;
        /// <summary>
        /// Pool keys for house rubble; each model's Id is its own array index, so ReturnRubble can
        /// find the pool again.
        /// </summary>
        private PoolableRubbleModel[] _houseRubbles;

        private GameObject _forSaleSign;
        private GameObject _takeBackAnimation;
        private BuildingOffsetData _forSaleSignOffsetData;

        private BoardKingsConfiguration _mainConfiguration;
        private FixedMaterialsData _fixedMaterialsData = new FixedMaterialsData();
        /// <summary>
        /// Null until the first ApplyNewThemeSignal promise resolves; see OnBoardSkinChanged.
        /// </summary>
        private IBoardSkinData _currentBoardSkin;
        private int _piggyLevelCount;

        private IBuildingLoader _buildingLoader;
        private ILandmarkLoader _landmarkLoader;

        #region Injected in context

        [Inject]
        public IConfigurationManager ConfigurationManager { get; private set; }

        [Inject]
        public ILandmarkService LandmarkService { get; private set; }

        [Inject]
        public ApplyNewThemeSignal ApplyNewThemeSignal { get; private set; }

        [Inject]
        public IBKLoggingService BKLoggingService { get; private set; }

        [Inject]
        public ILoginSettingsModel LoginSettingsModel { get; private set; }

        [Inject]
        public ContextBeingDestroyedSignal ContextBeingDestroyedSignal { get; private set; }
        #endregion

        #region IBuildingResourceProvider implementation

        /// <summary>
        /// The order matters. _piggyLevelCount must be read from configuration before CacheRubble
        /// sizes the piggy rubble array, and the building loader must exist before PreloadBuildings
        /// or GetBuilding is called.
        /// </summary>
        public void InitializePreLogin()
        {
            // Setup config
            _mainConfiguration = ConfigurationManager.GetConfiguration<BoardKingsConfiguration>();
            
            //Character
            var pigIndex = BoardKingsConfiguration.GetZeroBasedBuildingId(BuildingType.PiggyBank, DEPENDENCY_WORLD_INDEX);
            _piggyLevelCount = _mainConfiguration.DependencyConfiguration[DEPENDENCY_WORLD_INDEX][pigIndex].Levels;

            ThemeUtils.ApplyFixedMapSkin(_fixedMaterialsData);

            CacheForSaleSign();
            CacheRubble();
            SetupBuildingLoaders();

            ApplyNewThemeSignal.AddListener(OnBoardSkinChanged);
        }

        public void InitializePostLogin()
        {
            // A loader left from an earlier login is reused and only re-initialized with the
            // current login's landmark settings. Reset is hooked with AddOnce, so it runs when
            // this context is destroyed.
            if (_landmarkLoader == null)
            {
                _landmarkLoader = new LandmarkLoader();
            }
            _landmarkLoader.Initialize(ConfigurationManager, BKLoggingService, LoginSettingsModel.LoginSettings.LandmarkSettings);
            ContextBeingDestroyedSignal.AddOnce(_landmarkLoader.Reset);
        }

        public void PreloadBuildings()
        {
            _buildingLoader.PreloadAll();
        }

        private void SetupBuildingLoaders()
        {
            _buildingLoader = new BKRootBuildingLoader(ConfigurationManager, BKLoggingService);
        }

        #region ForSaleSign Pool and cache

        public ForSaleSignController GetForSaleSign()
        {
            // Takes an instance from the pool created in CacheForSaleSign, so InitializePreLogin
            // must have run; hand the instance back with ReturnForSaleSign.
            return FastPoolManager.GetPool(_forSaleSign).FastInstantiate<ForSaleSignController>(null);
        }

        public void ReturnForSaleSign(ForSaleSignController instance)
        {
            FastPoolManager.GetPool(_forSaleSign).FastDestroy(instance);
        }

        private void CacheForSaleSign()
        {
            _forSaleSign = Resources.Load<GameObject>("Buildings/ForSaleSign/ForSaleSign");
            FastPool forSalePool = FastPoolManager.CreatePool(_forSaleSign);
            forSalePool.ParentOnCache = true;
        }

        #endregion

        #region TakeBack Pool and Cache
        public GameObject GetTakeBackAnimation()
        {
            return FastPoolManager.GetPool(_takeBackAnimation).FastInstantiate(null);
        }

        public void ReturnTakeBackAnimation(GameObject instance)
        {
            FastPoolManager.GetPool(_takeBackAnimation).FastDestroy(instance);
        }
        #endregion

        #region Rubble Pool and cache
        private void CacheRubble()
        {
            _houseRubbles = new PoolableRubbleModel[HOUSE_RUBBLE_COUNT];
            for (int i = 0; i < HOUSE_RUBBLE_COUNT; i++)
            {
                _houseRubbles[i] = new PoolableRubbleModel();
                _houseRubbles[i].Id = i;

                // For i = 0 this loads Debris_1, so the resources are Debris_1 to Debris_3 while
                // the Ids run from 0 to 2.
                string houseResourcePath = BuildingUtils.GetBuildingResourcePath(string.Format("Rubble/Debris_{0}", (i + 1)));
                _houseRubbles[i].Rubble = Resources.Load<GameObject>(houseResourcePath);

                FastPool housePool = FastPoolManager.CreatePool(_houseRubbles[i].Rubble);
                housePool.ParentOnCache = true;
            }

            _piggyRubbleLevels = new GameObject[_piggyLevelCount];
            for (int i = 0; i < _piggyLevelCount; i++)
            {
                // Level numbers start at one: i = 0 loads W01_D04_T4_LV01_Broken, which matches
                // GetRubble's index of Level minus one.
                string piggyResourcePath = BuildingUtils.GetBuildingResourcePath(string.Format("W01_D04_T4_LV0{0}_Broken", i + 1));

                _piggyRubbleLevels[i] = Resources.Load<GameObject>(piggyResourcePath);

                FastPool piggyPool = FastPoolManager.CreatePool(_piggyRubbleLevels[i]);
                piggyPool.ParentOnCache = true;
            }
        }
        #endregion

        #region Landmark Loader
        
        public IPromise<ILoadedBuilding> GetLandmark(int landmarkId)
        {
            return _landmarkLoader.LoadLandmark(landmarkId);
        }
        
        #endregion
        
        #region Building Loader

        /// <summary>
        /// Landmark data first tries the remote landmark loader. If that landmark is not available,
        /// it logs an error and falls back to the ordinary building loader with the same data. The
        /// returned promise is a separate wrapper, so the skin is applied before any caller sees
        /// the building.
        /// </summary>
        public IPromise<ILoadedBuilding> GetBuilding(BuildingData buildingData)
        {
            if (buildingData == null)
            {
                return Promise<ILoadedBuilding>.Rejected(new Exception("Got null BuildingData"));
            }

            // Get remote landmark if possible
            if (buildingData.LandmarkId.HasValue)
            {
                // _landmarkLoader is created in InitializePostLogin, so landmark buildings must
                // not be requested before then.
                if (_landmarkLoader.LandmarkAvailable(buildingData.LandmarkId.Value))
                {
                    return GetLandmark(buildingData.LandmarkId.Value);
                }
                else
                {
                    BKLoggingService.Log(string.Format(NO_REMOTE_LANDMARK_ERROR, buildingData.LandmarkId.Value), LogLevelType.Error);
                }
            }

            var resultPromise = new Promise<ILoadedBuilding>();
            var promise = _buildingLoader.LoadBuilding(buildingData);

            promise.Then(loadedBuilding =>
            {
                // A null result from the loader is treated as a failure and rejects the wrapper
                // instead of resolving it with null.
                if (loadedBuilding != null)
                {
                    OnBuildingLoaderCompletedLoading(buildingData, loadedBuilding);
                    resultPromise.Resolve(loadedBuilding);
                }
                else
                {
                    var exception = new Exception("loaded building resource not provided");
                    JalsaVio.Log(FAILED_TO_LOAD_BUILDING, LogLevelType.Error, exception.Message);
                    resultPromise.Reject(exception);
                }
            });
            // This Catch is attached to the loader's own promise, not to the Then chain, so it
            // reacts to load failures and passes the original exception on.
            promise.Catch(exception =>
            {
                JalsaVio.Log(FAILED_TO_LOAD_BUILDING, LogLevelType.Error, exception.Message);
                resultPromise.Reject(exception);
            });

            return resultPromise;
        }

        /// <summary>
        /// Works on a copy from Clone with Level raised by one. For example, Level 2 asks about
        /// Level 3; if the loader reports Never, the out value is null and the result is false. Any
        /// other availability counts as found, even one that is not immediate.
        /// </summary>
        public bool TryGetNextLevelData(BuildingData buildingData, out BuildingData nextBuildingData)
        {
            nextBuildingData = buildingData.Clone();
            nextBuildingData.Level++;
            if (!WillProvideBuilding(nextBuildingData))
            {
                nextBuildingData = null;
                return false;
            }
            return true;
        }

        public BuildingAvailabilityType GetBuildingAvailability(BuildingData buildingData)
        {
            return _buildingLoader.GetBuildingAvailability(buildingData);
        }

        /// <summary>
        /// A null collection resolves at once. With levelLookAhead above zero, each building is
        /// expanded to its next levels before monitoring. timeoutDuration is measured in seconds of
        /// UTC wall time.
        /// </summary>
        public IPromise WaitForBuildingImmediateAvailability(IEnumerable<BuildingData> buildingDataCollection, float timeoutDuration, int levelLookAhead = 0)
        {
            var promise = new Promise();

            if (buildingDataCollection == null)
            {
                promise.Resolve();
                return promise;
            }

            IEnumerable<BuildingData> buildingDataCollectionToMonitor;
            if (levelLookAhead <= 0)
            {
                buildingDataCollectionToMonitor = buildingDataCollection;
            }
            else
            {
                buildingDataCollectionToMonitor = GetLookAheadBuildingDataCollection(buildingDataCollection, levelLookAhead);
            }

            // The coroutine runs on a shared helper GameObject, because this class is not a
            // MonoBehaviour.
            JellyMonoHelper.HelperGameObject.StartCoroutine(WaitForBuildingImmediateAvailabilityCoroutine(promise, buildingDataCollectionToMonitor, timeoutDuration));

            return promise;
        }

        /// <summary>
        /// Starts one preload per building and combines them with Promise.All, so the result
        /// resolves only after every preload resolves and rejects when any one rejects.
        /// </summary>
        private IPromise RequestAvailabilityOfAllBuildings(IEnumerable<BuildingData> buildingDataCollection)
        {
            var promiseList = new List<IPromise>();

            foreach (var buildingData in buildingDataCollection)
            {
                var preloadPromise = _buildingLoader.PreloadBuilding(buildingData);

                promiseList.Add(preloadPromise);
            }

            return Promise.All(promiseList);
        }

        private IEnumerable<BuildingData> GetLookAheadBuildingDataCollection(IEnumerable<BuildingData> buildingDataCollection, int levelLookAhead)
        {
            var lookAheadBuildingDataCollection = new List<BuildingData>();

            foreach (var buildingData in buildingDataCollection)
            {
                var lookAheadCollection = GetLookAheadBuildingDataCollection(buildingData, levelLookAhead);
                lookAheadBuildingDataCollection.AddRange(lookAheadCollection);
            }

            return lookAheadBuildingDataCollection;
        }

        /// <summary>
        /// Walks upward from the given level and stops at the first level the loader will never
        /// provide. For example, level 1 with a lookahead of 2 gives levels 1, 2 and 3 if all
        /// exist, or only 1 and 2 if level 3 is Never.
        /// </summary>
        private IEnumerable<BuildingData> GetLookAheadBuildingDataCollection(BuildingData buildingData, int levelLookAhead)
        {
            var lookAheadBuildingDataCollection = new List<BuildingData> { buildingData };
            var currentBuildingData = buildingData;
            for (int i = 1; i <= levelLookAhead; i++)
            {
                var foundLevel = TryGetNextLevelData(currentBuildingData, out currentBuildingData);
                if (!foundLevel)
                {
                    break;
                }

                lookAheadBuildingDataCollection.Add(currentBuildingData);
            }

            return lookAheadBuildingDataCollection;
        }

        /// <summary>
        /// Returns false at the first building whose availability is anything but Immediately; an
        /// empty collection counts as all available.
        /// </summary>
        private bool AreAllBuildingsAvailableImmediately(IEnumerable<BuildingData> buildingDataCollection)
        {
            foreach (var buildingData in buildingDataCollection)
            {
                var availabilityType = GetBuildingAvailability(buildingData);
                if (availabilityType != BuildingAvailabilityType.Immediately)
                {
                    return false;
                }
            }

            return true;
        }

        private IEnumerator WaitForBuildingImmediateAvailabilityCoroutine(Promise promiseToResolve, IEnumerable<BuildingData> buildingDataCollection, float timeoutDuration)
        {
            var didCompleteFetching = false;
            var availabilityPromise = RequestAvailabilityOfAllBuildings(buildingDataCollection);
            // The flag is set only on success; if the preloads reject, it stays false and the loop
            // ends by timing out.
            availabilityPromise.Then(() => didCompleteFetching = true);
            var startTime = DateTime.UtcNow;
            // When the preloads finish synchronously, the loop is skipped and no frame is waited.
            // Otherwise the timeout is checked once per frame, after yielding.
            while (!didCompleteFetching)
            {
                yield return null;

                var didTimeout = (DateTime.UtcNow - startTime).TotalSeconds >= timeoutDuration;
                if (didTimeout)
                {
                    var errorMessage = "Building wait timed out";
                    promiseToResolve.RejectWithGenericException(errorMessage);
                    yield break;
                }
            }

            // A finished preload is not taken as proof on its own, so availability is checked
            // again for every building before resolving.
            var allAvailableInstantly = AreAllBuildingsAvailableImmediately(buildingDataCollection);

            if (!allAvailableInstantly)
            {
                promiseToResolve.RejectWithGenericException(string.Format("Wait for buildings finished, but there are still buildings that wont load immediately"));
                yield break;
            }

            promiseToResolve.Resolve();
        }

        /// <summary>
        /// Houses get the current board skin and dependencies get the fixed map materials prepared
        /// in InitializePreLogin; other types are returned unchanged.
        /// </summary>
        private void OnBuildingLoaderCompletedLoading(BuildingData buildingData, ILoadedBuilding loadedBuilding)
        {
            if (BuildingUtils.IsHouse(buildingData.Type))
            {
                ThemeUtils.ChangeBoardSkin(loadedBuilding.GameObject, _currentBoardSkin);
            }

            if (BuildingUtils.IsDependency(buildingData.Type))
            {
                ThemeUtils.ChangeDependencySkin(loadedBuilding.GameObject, _fixedMaterialsData);
            }
        }

        #endregion Building Loader

        /// <summary>
        /// Piggy banks at Level 0 get no rubble (null). Higher levels use the broken prefab for
        /// that level, clamped to the last one; for example, Level 5 with 4 prefabs uses index
        /// min(4, 3) = 3. Houses get one of the debris prefabs at random, skinned with the current
        /// board skin, with its index saved in Id for ReturnRubble.
        /// </summary>
        public PoolableRubbleModel GetRubble(BuildingData buildingData)
        {
            var model = new PoolableRubbleModel();

            if (buildingData.Type == BuildingType.PiggyBank)
            {
                if (buildingData.Level == 0)
                {
                    return null;
                }
                var resourceIndex = Mathf.Min(buildingData.Level - 1, _piggyRubbleLevels.Length - 1);
                model.Rubble = FastPoolManager.GetPool(_piggyRubbleLevels[resourceIndex]).FastInstantiate(null);
                return model;
            }

            // Pick a random house rubble to display
            var index = UnityEngine.Random.Range(0, HOUSE_RUBBLE_COUNT);
            model.Rubble = FastPoolManager.GetPool(_houseRubbles[index].Rubble).FastInstantiate(null);
            model.Id = index;

            // We need to change the rubble to support it's theme
            ThemeUtils.ChangeBoardSkin(model.Rubble, _currentBoardSkin);

            return model;
        }

        /// <summary>
        /// The offset is computed from the for-sale sign prefab on first use and then reused;
        /// calling CacheForSaleSignOffset recomputes it.
        /// </summary>
        public BuildingOffsetData GetForSaleSignOffset()
        {
            if (_forSaleSignOffsetData == null)
            {
                CacheForSaleSignOffset();
            }

            return _forSaleSignOffsetData;
        }

        public void CacheForSaleSignOffset()
        {
            _forSaleSignOffsetData = OffsetGeneratingLoadedBuilding.GenerateBuildingOffset(_forSaleSign);
        }

        /// <summary>
        /// With null building data, the instance is destroyed outright rather than pooled.
        /// Otherwise the pool is chosen by the same rules as GetRubble, so the building data must
        /// have the same type and level as when the rubble was taken. House rubble has its board
        /// skin cleaned before it goes back to the pool.
        /// </summary>
        public void ReturnRubble(BuildingData buildingData, PoolableRubbleModel rubbleInstance)
        {
            if (buildingData == null)
            {
                if (rubbleInstance != null)
                {
                    UnityEngine.Object.Destroy(rubbleInstance.Rubble);
                }
                return;
            }

            if (buildingData.Type == BuildingType.PiggyBank)
            {
                var rubbleLevel = Mathf.Min(buildingData.Level - 1, _piggyRubbleLevels.Length - 1);
                FastPoolManager.GetPool(_piggyRubbleLevels[rubbleLevel]).FastDestroy(rubbleInstance.Rubble);
            }
            else
            {
                ThemeUtils.CleanBoardSkin(rubbleInstance.Rubble);
                FastPoolManager.GetPool(_houseRubbles[rubbleInstance.Id].Rubble).FastDestroy(rubbleInstance.Rubble);
            }
        }

        #endregion IBuildingResourceProvider implementation

        #region Private methods

        /// <summary>
        /// The skin is stored only when the promise resolves, so buildings and rubble loaded before
        /// then keep receiving the previous skin.
        /// </summary>
        private void OnBoardSkinChanged(IPromise<IBoardSkinData> skinDataPromise)
        {
            skinDataPromise.Then(skinData => { _currentBoardSkin = skinData; });
        }

        /// <summary>
        /// Indexes the world-0 building configuration list by skinVariation.
        /// </summary>
        private BuildingConfigurationData GetBuildingConfiguration(byte skinVariation)
        {
            var buildingConfigurationCollection = _mainConfiguration.BuildingConfiguration[DEPENDENCY_WORLD_INDEX];
            var buildingConfigurationData = buildingConfigurationCollection[skinVariation];
            return buildingConfigurationData;
        }


        /// <summary>
        /// Any availability other than Never counts, including availability that is not immediate.
        /// </summary>
        private bool WillProvideBuilding(BuildingData buildingData)
        {
            return _buildingLoader.GetBuildingAvailability(buildingData) != BuildingAvailabilityType.Never;
        }

        #endregion Private methods
    }
}
