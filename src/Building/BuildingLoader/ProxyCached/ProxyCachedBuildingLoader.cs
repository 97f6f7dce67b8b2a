/*
 * Wraps another building loader with a size-limited in-memory cache keyed by BuildingIdentifier.
 * The first load of a building is stored deactivated under a hidden holder object that survives
 * scene loads. Each LoadBuilding caller receives a fresh clone, switched active, so the cached
 * original is not handed out. Loads still in flight are kept in _buildingPromiseDic, so later
 * requests for the same identifier chain on the pending promise instead of starting a second load.
 * When the cache drops an entry, the stored building is cleaned up, which destroys the original
 * but not clones already returned.
 */
using System;
using System.Collections.Generic;
using BoardKings.Utils.Cache;
using MideRel.Extensions;
using MideRel.Logs;
using UnityEngine;
using BoardKings.Game.Configuration;
using RSG;
using BoardKings.Utils.RSGPromiseExtensions;

namespace BoardKings.Building.BuildingLoader.ProxyCached
{
    public class ProxyCachedBuildingLoader : IBuildingLoader
    {
        #region Constants

        private const string CACHE_CONTAINING_GAME_OBJECT_NAME = "ProxyCachedBuildingLoaderCache";

        #endregion
        

        #region Dependencies

        private readonly IBuildingLoader _internalBuildingLoader;

        #endregion


        #region Private variables

        private readonly MemoryCache<string, ILoadedBuilding> _buildingGameObjectCache;
        /// <summary>
        /// Holds only loads in progress: an entry is added when an inner load starts and removed
        /// when it resolves or rejects.
        /// </summary>
        private readonly Dictionary<string, IPromise<ILoadedBuilding>> _buildingPromiseDic;
        /// <summary>
        /// Static, so one holder object is shared by every instance of this loader.
        /// </summary>
        private static Transform _cacheHolderTransform;

        #endregion

        public ProxyCachedBuildingLoader(IBuildingLoader internalBuildingLoader, int maxCachedBuildings)
        {
            SetupCacheHolderGameObject();

            _internalBuildingLoader = internalBuildingLoader;
            _buildingGameObjectCache = new MemoryCache<string, ILoadedBuilding>(maxCachedBuildings);
            // Evicted buildings are cleaned up here, which is why cached originals must not reach
            // callers directly.
            _buildingGameObjectCache.EntryRemovedFromCache += OnCacheEntryRemoved;
            _buildingPromiseDic = new Dictionary<string, IPromise<ILoadedBuilding>>();
        }

        public BuildingAvailabilityType GetBuildingAvailability(BuildingData buildingData)
        {
            // A cached building is Immediately available even if the inner loader would answer
            // otherwise.
            if (_buildingGameObjectCache.IsCached(buildingData.BuildingIdentifier))
            {
                return BuildingAvailabilityType.Immediately;
            }
            return _internalBuildingLoader.GetBuildingAvailability(buildingData);
        }

        private void OnCacheEntryRemoved(string cacheKey, ILoadedBuilding cachedLoadedBuilding)
        {
            cachedLoadedBuilding.CleanUp();
        }

        public void PreloadAll()
        {
            _internalBuildingLoader.PreloadAll();
        }

        public IPromise PreloadBuilding(BuildingData buildingData)
        {
            // Only the cache is checked here; an in-flight load is handled inside
            // CacheBuildingFromLoaderInAdvance.
            bool isAlreadyCached = _buildingGameObjectCache.IsCached(buildingData.BuildingIdentifier);
            if (isAlreadyCached)
            {
                // if already cached, no need to do anything
                Promise simplePromise = new Promise();
                simplePromise.Resolve();
                return simplePromise;
            }

            return CacheBuildingFromLoaderInAdvance(buildingData);
        }

        public IPromise<ILoadedBuilding> LoadBuilding(BuildingData buildingData)
        {
            // A cache hit returns a clone in an already resolved promise without touching the
            // inner loader.
            ILoadedBuilding cachedBuilding = GetCachedBuildingOrNull(buildingData);
            if (cachedBuilding != null)
            {
                Promise<ILoadedBuilding> loadedBuildingPromise = new Promise<ILoadedBuilding>();
                loadedBuildingPromise.Resolve(cachedBuilding);
                return loadedBuildingPromise;
            }

            return LoadAndCacheBuildingFromLoader(buildingData);
        }
        private ILoadedBuilding GetCachedBuildingOrNull(BuildingData buildingData)
        {
            ILoadedBuilding existingCachedBuilding;
            bool hasCachedBuilding = _buildingGameObjectCache.TryGet(buildingData.BuildingIdentifier,
                out existingCachedBuilding);
            if (!hasCachedBuilding)
            {
                return null;
            }

            return GetClone(existingCachedBuilding);
        }

        private ILoadedBuilding GetClone(ILoadedBuilding originalBuilding)
        {
            if (originalBuilding == null)
            {
                return null;
            }

            // Instantiating the deactivated cached object yields an inactive copy, so the clone is
            // switched on before it is returned.
            SimpleLoadedBuilding clonedBuilding = SimpleLoadedBuilding.Clone(originalBuilding);
            if (clonedBuilding.GameObject != null)
            {
                clonedBuilding.GameObject.SetActive(true);
            }

            return clonedBuilding;
        }

        #region Helpers

        private static void SetupCacheHolderGameObject()
        {
            // Unity's null check also treats a destroyed holder as null, and in that case a new
            // holder is created.
            if (_cacheHolderTransform != null)
            {
                return;
            }

            GameObject cacheHolderGameObject = new GameObject(CACHE_CONTAINING_GAME_OBJECT_NAME);
            cacheHolderGameObject.hideFlags = HideFlags.HideAndDontSave; // to ensure this object is not destroyed
            GameObject.DontDestroyOnLoad(cacheHolderGameObject);

            _cacheHolderTransform = cacheHolderGameObject.transform;
        }

        #endregion

        #region LoadBuildingUtilMethods

        private void RegisterNewBuildingToCache(BuildingData buildingData, ILoadedBuilding loadedBuilding)
        {
            if (loadedBuilding.GameObject != null)
            {
                // The stored original is deactivated under the holder so it is not shown in the
                // scene.
                loadedBuilding.GameObject.transform.SetParent(_cacheHolderTransform);
                loadedBuilding.GameObject.SetActive(false);
            }

            _buildingGameObjectCache.Cache(buildingData.BuildingIdentifier, loadedBuilding);
        }

        private IPromise CacheBuildingFromLoaderInAdvance(BuildingData buildingData)
        {
            string identifier = buildingData.BuildingIdentifier;
            Promise promise = new Promise();

            // A load already running for this identifier is reused, and the preload promise just
            // follows its outcome.
            if (_buildingPromiseDic.ContainsKey(identifier))
            {
                IPromise<ILoadedBuilding> buildingLoadingPromise = _buildingPromiseDic[identifier];
                buildingLoadingPromise.Then(maskedLoadedBuilding => promise.Resolve())
                    .Catch(e => promise.Reject(e));
            }
            else if (_buildingGameObjectCache.IsCached(identifier))
            {
                promise.Resolve();
            }
            else
            {
                // Loads through the inner loader and stores the result without cloning it, since
                // preloading hands nothing to the caller.
                IPromise<ILoadedBuilding> buildingLoadingPromise = _internalBuildingLoader.LoadBuilding(buildingData);
                _buildingPromiseDic.Add(identifier, buildingLoadingPromise);
                buildingLoadingPromise.Then(maskedLoadedBuilding =>
                    {
                        RegisterNewBuildingToCache(buildingData, maskedLoadedBuilding);
                        // The pending entry is removed after caching, so a later request finds the
                        // building in the cache.
                        _buildingPromiseDic.Remove(identifier);
                        promise.Resolve();
                    })
                    .Catch(e =>
                    {
                        _buildingPromiseDic.Remove(identifier);
                        promise.Reject(e);
                    });
            }

            return promise;
        }

        private IPromise<ILoadedBuilding> LoadAndCacheBuildingFromLoader(BuildingData buildingData)
        {
            Promise<ILoadedBuilding> promise = new Promise<ILoadedBuilding>();
            string identifier = buildingData.BuildingIdentifier;

            if (_buildingPromiseDic.ContainsKey(identifier))
            {
                IPromise<ILoadedBuilding> buildingLoadingPromise = _buildingPromiseDic[identifier];
                // Joins an in-flight load and clones the building that load produced directly,
                // rather than reading it back from the cache.
                buildingLoadingPromise.Then(maskedLoadedBuilding =>
                {
                    ILoadedBuilding clonedBuilding = GetClone(maskedLoadedBuilding);
                    if (clonedBuilding != null)
                    {
                        promise.Resolve(clonedBuilding);
                    }
                    else
                    {
                        promise.Reject(new Exception(string.Format("No Building Loaded {0}", identifier)));
                    }
                });
                buildingLoadingPromise.Catch(e => promise.Reject(e));
            }
            else if (_buildingGameObjectCache.IsCached(identifier))
            {
                // Same clone-on-hit path as LoadBuilding; a null clone becomes a rejection.
                ILoadedBuilding cachedBuilding = GetCachedBuildingOrNull(buildingData);
                if (cachedBuilding != null)
                {
                    promise.Resolve(cachedBuilding);
                }
                else
                {
                    promise.Reject(new Exception(string.Format("No Building Loaded {0}", identifier)));
                }
            }
            else
            {
                IPromise<ILoadedBuilding> buildingLoadingPromise = _internalBuildingLoader.LoadBuilding(buildingData);
                _buildingPromiseDic.Add(identifier, buildingLoadingPromise);

                buildingLoadingPromise.Then(maskedLoadedBuilding =>
                {
                    // The fresh building is cached first and a clone of it is read back, so the
                    // caller gets a copy and the original stays in the cache.
                    RegisterNewBuildingToCache(buildingData, maskedLoadedBuilding);
                    _buildingPromiseDic.Remove(identifier);

                    ILoadedBuilding maskedCachedBuilding = GetCachedBuildingOrNull(buildingData);
                    if (maskedCachedBuilding != null)
                    {
                        promise.Resolve(maskedCachedBuilding);
                    }
                    else
                    {
                        promise.Reject(new Exception(string.Format("No Building Loaded {0}", identifier)));
                    }
                });
                buildingLoadingPromise.Catch(e =>
                {
                    // On failure the pending entry is dropped, so the next request retries the
                    // inner loader.
                    _buildingPromiseDic.Remove(identifier);
                    promise.Reject(e);
                });
            }

            return promise;
        }
        #endregion
    }
}
