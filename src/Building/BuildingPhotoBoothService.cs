/*
 * Produces sprites for buildings and landmarks as promises the caller can wait on. Rebuilding,
 * for-sale and rubble states get one of three serialized sprites. Their promises are resolved once
 * in Initialize, so Initialize must run before they are handed out. Other buildings are loaded
 * through BuildingResourceProvider, optionally damaged, photographed by the SpritePhotoBooth, then
 * cleaned up. Each photo promise is kept in one of two size-limited caches keyed by a checksum
 * string, and a theme change empties only the building cache.
 */
namespace BoardKings.Building
{
    using System;
    using BoardKings.Landmarks;
    using BoardKings.Logs;
    using BoardKings.Themes.Signals;
    using BoardKings.Utils.Cache;
    using BoardKings.Utils.RSGPromiseExtensions;
    using BoardKings.Utils.SpritePhotoBooth;
    using MideRel.Logs;
    using MideRel.Utils;
    using RSG;
    using UnityEngine;

    public class BuildingPhotoBoothService : MonoBehaviour, IBuildingPhotoBoothService
    {
        private const string ERROR_SPRITE_NOT_AVAILABLE_MESSAGE = "Could not borrow building for Sprite photobooth, sprite will be null!";
        /// <summary>
        /// Capacity passed to each of the two MemoryCache instances below.
        /// </summary>
        private const int MAX_MEMORY_CACHE_SIZE = 50;

        [SerializeField]
        private Sprite _newBuildingSprite;

        [SerializeField]
        private Sprite _rubbleSprite;

        [SerializeField]
        private Sprite _rebuildCraneSprite;

        [SerializeField]
        private SpritePhotoBooth _photoBooth;

        /// <summary>
        /// Fixed-state promises; GetSpriteForBuilding returns these same instances to every caller
        /// instead of making new ones.
        /// </summary>
        private Promise<Sprite> _craneSpritePromise = new Promise<Sprite>();
        private Promise<Sprite> _saleSpritePromise = new Promise<Sprite>();
        private Promise<Sprite> _rubbleSpritePromise = new Promise<Sprite>();
        
        /// <summary>
        /// The caches hold promises, not sprites, so a request that arrives while a photo is still
        /// being taken reuses that pending load.
        /// </summary>
        private readonly MemoryCache<string, Promise<Sprite>> _buildingSpriteCache = 
			new MemoryCache<string, Promise<Sprite>>(MAX_MEMORY_CACHE_SIZE);
        /// <summary>
        /// Shared by GetSpriteForLandmark and by building photos whose checksum equals their
        /// landmark id string, both keyed by the id's ToString().
        /// </summary>
        private readonly MemoryCache<string, Promise<Sprite>> _landmarksSpriteCache = 
			new MemoryCache<string, Promise<Sprite>>(MAX_MEMORY_CACHE_SIZE);

        [Inject]
        public IBKLoggingService BKLoggingService { get; private set; }

        [Inject]
        public IBuildingResourceProvider BuildingResourceProvider { get; private set; }

        [Inject]
        public ILandmarkService LandmarkService { get; private set; }

        [Inject]
        public BoardKings.Building.Damage.IDamageService DamageService { get; private set; }

	    [Inject]
	    public ThemeChangedSignal ThemeChangedSignal { get; private set; }

	    [PostConstruct]
        public void Initialize()
        {
	        ThemeChangedSignal.AddListener(ResetCache);

			_craneSpritePromise.Resolve(_rebuildCraneSprite);
			_saleSpritePromise.Resolve(_newBuildingSprite);
			_rubbleSpritePromise.Resolve(_rubbleSprite);
        }

        public IPromise<Sprite> GetSpriteForLandmark(int landmarkId)
        {
            return CreateSimpleLandmarkAvatar(landmarkId);
        }

        /// <summary>
        /// Picks a sprite in this order: rebuilding wins over everything. Next, a non-dependency at
        /// Level 0 shows the sale sign if it was never built (HighestLevel 0), or rubble otherwise;
        /// for example, a house with Level 0 and HighestLevel 2 gets the rubble sprite.
        /// Dependencies and built houses fall through to a real photo.
        /// </summary>
        public IPromise<Sprite> GetSpriteForBuilding(BuildingData buildingData, bool isRebuilding = false)
        {
            if (isRebuilding)
            {
                return _craneSpritePromise;
            }

            if (!BuildingUtils.IsDependency(buildingData.Type) && buildingData.Level == 0)
            {
                if (buildingData.HighestLevel == 0)
                {
                    return _saleSpritePromise;
                }

                return _rubbleSpritePromise;
            }

            return CreateAvatar(buildingData);
        }

        /// <summary>
        /// The promise is cached right after creation, before it settles, so a second call with the
        /// same checksum during loading gets the same promise rather than starting a second load.
        /// </summary>
        private IPromise<Sprite> CreateAvatar(BuildingData buildingData)
        {
            Promise<Sprite> result;
            string cacheChecksum = ChecksumPhoto(buildingData);
            if (!TryGetSpriteCached(buildingData, cacheChecksum, out result))
            {
                result = CreateUncachedAvatar(buildingData);
                CacheBuildingResult(buildingData, cacheChecksum, result);
            }
            return result;
        }

        /// <summary>
        /// This and CacheBuildingResult must pick the cache by the same rule, or a stored entry
        /// would never be found again.
        /// </summary>
        private bool TryGetSpriteCached(BuildingData buildingData, string cacheChecksum, out Promise<Sprite> result)
        {
            result = null;
            var relevantCache = GetRelevantCache(buildingData, cacheChecksum);
            return relevantCache.TryGet(cacheChecksum, out result);
        }

        private void CacheBuildingResult(BuildingData buildingData, string cacheChecksum, Promise<Sprite> result)
        {
            var relevantCache = GetRelevantCache(buildingData, cacheChecksum);
            relevantCache.Cache(cacheChecksum, result);
        }

        /// <summary>
        /// A building goes to the landmark cache only when it has a LandmarkId and its checksum
        /// string equals that id's ToString(); for example, LandmarkId 7 with checksum "7" lands
        /// there, and any other checksum stays in the building cache.
        /// </summary>
        private MemoryCache<string, Promise<Sprite>> GetRelevantCache(BuildingData buildingData, string cacheChecksum)
        {
            if (buildingData.LandmarkId.HasValue)
            {
                if (cacheChecksum == buildingData.LandmarkId.Value.ToString())
                {
                    return _landmarksSpriteCache;
                }
            }
            return _buildingSpriteCache;
        }

        private IPromise<Sprite> CreateSimpleLandmarkAvatar(int landmarkId)
        {
            Promise<Sprite> result;
            var cacheChecksum = landmarkId.ToString();
            if (!_landmarksSpriteCache.TryGet(cacheChecksum, out result))
            {
                result = CreateUncachedSimpleLandmarkAvatar(landmarkId);
                _landmarksSpriteCache.Cache(cacheChecksum, result);
            }
            return result;
        }

        /// <summary>
        /// Rejects at once through FailAvatarPromise when the provider returns null; otherwise the
        /// photo is taken inside the load callback.
        /// </summary>
        private Promise<Sprite> CreateUncachedAvatar(BuildingData buildingData)
        {
            var result = new Promise<Sprite>();

            var landmarkPromise = BuildingResourceProvider.GetBuilding(buildingData);
            if (landmarkPromise == null)
            {
                return FailAvatarPromise(result);
            }
            landmarkPromise.Then(loadedBuilding =>
            {
                var buildingGameObject = loadedBuilding.GameObject;
                BoardKings.Building.Damage.BuildingDamageDriver driver = null;
                // A damaged building gets a temporary damage driver and is activated so the damage
                // shows in the photo. The driver is fixed and destroyed only after
                // ResolvePromiseWithBuildingSprite, so the photo is taken between applying and
                // undoing the damage.
                if (buildingData.IsDamaged)
                {
                    driver = buildingGameObject.AddComponent<BoardKings.Building.Damage.BuildingDamageDriver>();
                    buildingGameObject.SetActive(true);
                    DamageService.ApplyDamage(driver, false);
                }

                ResolvePromiseWithBuildingSprite(result, loadedBuilding.GameObject, _photoBooth);

                if (buildingData.IsDamaged)
                {
                    driver.Fix();
                    UnityEngine.Object.Destroy(driver);
                }

                // CleanUp runs only after the sprite exists, because the photo booth needs the
                // loaded GameObject.
                loadedBuilding.CleanUp();
            }).Catch(ex =>
            {
                // The Catch covers both a failed load and an exception thrown in the callback; the
                // pending check keeps it from rejecting a promise that was already resolved with a
                // sprite.
                if (result.CurState == PromiseState.Pending)
                {
                    result.Reject(ex);
                }
            });
            return result;
        }

        /// <summary>
        /// Same flow as CreateUncachedAvatar, but it loads through GetLandmark by id and never
        /// applies damage.
        /// </summary>
        private Promise<Sprite> CreateUncachedSimpleLandmarkAvatar(int landmarkId)
        {
            var result = new Promise<Sprite>();

            var landmarkPromise = BuildingResourceProvider.GetLandmark(landmarkId);
            if (landmarkPromise == null)
            {
                return FailAvatarPromise(result);
            }
            landmarkPromise.Then(loadedBuilding =>
            {
                ResolvePromiseWithBuildingSprite(result, loadedBuilding.GameObject, _photoBooth);
                loadedBuilding.CleanUp();
            }).Catch(ex =>
            {
                if (result.CurState == PromiseState.Pending)
                {
                    result.Reject(ex);
                }
            });
            return result;
        }

        /// <summary>
        /// Logs a warning and rejects the given promise with the same message, returning it so
        /// callers can return in one step.
        /// </summary>
        private Promise<Sprite> FailAvatarPromise(Promise<Sprite> result)
        {
            BKLoggingService.Log(ERROR_SPRITE_NOT_AVAILABLE_MESSAGE, LogLevelType.Warn);
            result.Reject(new Exception(ERROR_SPRITE_NOT_AVAILABLE_MESSAGE));
            return result;
        }

        /// <summary>
        /// The sprite is made synchronously from the transform and resolves the promise before this
        /// method returns.
        /// </summary>
        private void ResolvePromiseWithBuildingSprite(Promise<Sprite> promiseToResolve, GameObject buildingGameObject, SpritePhotoBooth spritePhotoBooth)
        {
            var buildingTransform = buildingGameObject.transform;
            var sprite = spritePhotoBooth.CreateAvatar(buildingTransform);
            promiseToResolve.Resolve(sprite);
        }

        private string ChecksumPhoto(BuildingData buildingData)
        {
            return buildingData.GetChecksum();
        }

        /// <summary>
        /// Clears only the building cache; landmark photos, including building photos routed to the
        /// landmark cache, survive a theme change.
        /// </summary>
        private void ResetCache()
        {
            _buildingSpriteCache.Clear();
        }
    }
}
