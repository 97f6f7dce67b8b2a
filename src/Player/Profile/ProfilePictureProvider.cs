/*
 * Resolves profile sprites for players or for raw URLs and returns them wrapped in
 * ProfilePictureLoader objects backed by a promise. For a player, GetProfilePictureLoader picks a
 * source in a fixed order. A null player gets the default avatar. An ImageId is fetched from the
 * static files repository. A player with no FacebookId gets a flat avatar once its theme is ready.
 * Anyone else has their Facebook picture loaded. Loaded sprites, and the fallbacks used after a
 * failed load, go into one string-keyed cache so later requests for the same id are answered at
 * once. Initialize, run after injection, builds the repository-based URL format used for ImageIds.
 */
using System;
using System.Collections.Generic;
using BoardKings.Avatars;
using BoardKings.External.Facebook;
using BoardKings.Game.Configuration;
using BoardKings.Inventory;
using BoardKings.Themes;
using BoardKings.Utils;
using MideRel.Configuration.Interfaces;
using MideRel.Coroutines;
using MideRel.Extensions;
using strange.extensions.promise.api;
using strange.extensions.promise.impl;
using MideRel.Textures;
using MideRel.Textures.Composites;
using MideRel.Utils;
using UnityEngine;

namespace BoardKings.Player.Profile
{
    /// <summary>
    /// Provides profile pictures for given Facebook Id. Placed in a separate structure to track who uses each profile picture.
    /// <para>In the ideal scenario, every place that needs a profile picture (dialogs, player fields, gameplay indicators, etc)
    /// should use its own loader structure and get unloaded as necessary. However, most of those project places would need to have
    /// their serializable tuples changed to FacebookId alone (they currently capture the Sprite they need, which means tracking
    /// number of Sprite requests. Changing those tuples would require updating every place that uses them.</para>
    /// </summary>
    public class ProfilePictureProvider : IProfilePictureProvider
    {
        private Sprite _defaultAvatar;

        /// <summary>
        /// One dictionary is shared by ImageIds, FacebookIds and full URLs as keys. Its values are
        /// either real pictures or fallback sprites stored after a failure.
        /// </summary>
        private readonly Dictionary<string, Sprite> _profilePictureSpriteCache = new Dictionary<string, Sprite>();
        /// <summary>
        /// Flat avatar sprites keyed by avatar id. Entries are filled lazily by
        /// GetFlatAvatarSprite, including entries that fell back to the default avatar.
        /// </summary>
        private readonly Dictionary<int, Sprite> _flatAvatarSpriteCache = new Dictionary<int, Sprite>();

        /// <summary>
        /// Passed as the timeout argument both when preloading textures in CachePlayers and when
        /// fetching ImageId pictures.
        /// </summary>
        private const int SINGLE_BOT_IMAGE_LOAD_TIMEOUT = 5;
        /// <summary>
        /// Passed as the timeout argument for pictures loaded by full URL.
        /// </summary>
        private const int SINGLE_PROFILE_PIC_LOAD_TIMEOUT = 5;
        /// <summary>
        /// A pivot of (0.5, 0.5) centres every sprite created from a downloaded texture.
        /// </summary>
        private static readonly Vector2 CenterPivot = Vector2.one * 0.5f;

        /// <summary>
        /// Placeholder format, where {0} is the ImageId. Initialize replaces it with a
        /// repository-based format, so ImageId loads depend on Initialize having run.
        /// </summary>
        private string _botImageUrlFormat = "{0}.jpg";

        [Inject]
        public IBKFacebookService BKFacebookService { get; set; }
        [Inject]
        public IConfigurationManager ConfigurationManager { get; private set; }
        [Inject]
        public IAvatarsResourceProvider AvatarsResourceProvider { get; private set; }
        [Inject]
        public IThemeAssetsProvider ThemeAssetsProvider { get; private set; }
        [Inject]
        public IInventoryModel InventoryModel { get; private set; }

        public Sprite DefaultAvatar
        {
            get { return _defaultAvatar; }
        }

        public ProfilePictureProvider()
        {
            //NOTE - we cannot store FriendProfilePicTexture2D (which IS protected against unloading by PlayerModelFactory) as UI Sprite,
            //       because bot images are loaded by JellyTextureCacheManager, which will unload the Texture as soon as the BasePlayer becomes singleton
            _defaultAvatar = Resources.Load<Sprite>("Fixed/DefaultAvatar");
        }

        [PostConstruct]
        public void Initialize()
        {
            var configuration = ConfigurationManager.GetConfiguration<StaticFilesServerConfiguration>();
            // Joins the repository URL with "/{0}.jpg". The {0} placeholder is filled with the
            // player's ImageId in GetProfilePictureLoader.
            _botImageUrlFormat = UrlUtils.CombineUriToString(configuration.RepositoryUrl, "/{0}.jpg");
        }

        /// <summary>
        /// Call whenever profiles are updated.
        /// </summary>
        public void CachePlayers(string[] pictureUrls, string[] pictureIds)
        {
            // The two arrays are paired by index. Null, empty or mismatched arrays are ignored
            // without any error.
            if (pictureUrls.IsNullOrEmpty() || pictureIds.IsNullOrEmpty() || pictureUrls.Length != pictureIds.Length)
            {
                return;
            }

            for (int i = 0; i < pictureUrls.Length; i++)
            {
                // A C# for loop shares one variable across all iterations. Without this copy,
                // every callback would read the final value of i, which is out of range for both
                // arrays.
                int index = i;

                JellyCoroutine<TextureLoadData> textureDataLoader = JellyMonoHelper.HelperGameObject.StartJellyCoroutine<TextureLoadData>(
                    JellyTextureCacheManager.GetTexture(pictureUrls[index], SINGLE_BOT_IMAGE_LOAD_TIMEOUT)
                );

                // The sprite is built only when the texture arrives, so a loader requested before
                // then will not find it in the cache.
                textureDataLoader.GotValue += (textureData) => { CachePlayerPicturesToSprites(textureData.Texture, pictureIds[index]); };
            }
        }

        private void CachePlayerPicturesToSprites(Texture2D texture, string pictureId)
        {
            // Uses the indexer rather than Add, so caching the same id again replaces the old
            // sprite instead of throwing.
            _profilePictureSpriteCache[pictureId] = CreateProfilePictureSprite(texture, pictureId);
        }

        private Sprite CreateProfilePictureSprite(Texture2D texture, string pictureId)
        {
            // The sprite covers the whole texture.
            return UnityEngine.Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), CenterPivot);
        }

        public IProfilePictureLoader GetProfilePictureLoader(BasePlayer player)
        {
            // The loader is created before anything dispatches, so its subscriptions are in place
            // even when the promise resolves synchronously on a cache hit.
            IPromise<Sprite> spritePromise = new Promise<Sprite>();
            var returnLoader = new ProfilePictureLoader(spritePromise, this);
            // On failure the player falls back to a flat avatar, which is then cached under the
            // player's FacebookId or ImageId.
            Action<System.Exception> handleFailedPromise = (exception) => { OnSpritePromiseFail(player, spritePromise); };

            if (player == null)
            {
                spritePromise.Dispatch(_defaultAvatar);
                return returnLoader;
            }
            // ImageId takes precedence over FacebookId when both are set.
            if (!string.IsNullOrEmpty(player.ImageId))
            {
                if (TryGetCachedPictureById(player.ImageId, spritePromise))
                {
                    return returnLoader;
                }

                // With ImageId "42" this becomes the Initialize format with {0} replaced by "42",
                // ending in "/42.jpg".
                string playerImageUrl = string.Format(_botImageUrlFormat, player.ImageId);
                UrlImageUtil.LoadPictureByImageUrl(playerImageUrl, SINGLE_BOT_IMAGE_LOAD_TIMEOUT)
                            .Then((promisedSprite) => { HandleSpritePromise(player, promisedSprite, spritePromise); }).Fail(handleFailedPromise);
                return returnLoader;
            }
            // No ImageId and no FacebookId means a flat avatar. Dispatch waits until the theme
            // owning that avatar is ready. This path registers no failure handler and caches
            // nothing in the picture cache.
            if (string.IsNullOrEmpty(player.FacebookId))
            {
                int themeId = InventoryModel.InventoryData.GetAvatarTheme(player.Avatar).ThemeId;
                ThemeAssetsProvider.GetThemeReadyPromise(themeId)
                                   .Then(() => { spritePromise.Dispatch(GetFlatAvatarSprite(player.Avatar)); });

                return returnLoader;
            }
            if (TryGetCachedPictureById(player.FacebookId, spritePromise))
            {
                return returnLoader;
            }

            // On success the picture is cached under the FacebookId. On failure the flat avatar is
            // cached there instead.
            BKFacebookService.LoadProfilePictureByFacebookId(player.FacebookId)
                             .Then((promisedSprite) => { HandleSpritePromise(player, promisedSprite, spritePromise); }).Fail(handleFailedPromise);

            return returnLoader;
        }

        public IProfilePictureLoader GetProfilePictureLoader(string fullURL)
        {
            // Same flow as the player overload, except the full URL is the cache key and the
            // fallback is the default avatar rather than a flat avatar.
            IPromise<Sprite> spritePromise = new Promise<Sprite>();
            var returnLoader = new ProfilePictureLoader(spritePromise, this);
            Action<System.Exception> handleFailedPromise = (exception) => { OnSpritePromiseFail(fullURL, spritePromise); };

            if (fullURL.IsNullOrEmpty())
            {
                spritePromise.Dispatch(_defaultAvatar);
                return returnLoader;
            }
            if (TryGetCachedPictureById(fullURL, spritePromise))
            {
                return returnLoader;
            }

            LoadProfilePictureByFullURL(fullURL).Then((promisedSprite) => { HandleSpritePromise(fullURL, promisedSprite, spritePromise); })
                                                .Fail(handleFailedPromise);

            return returnLoader;
        }

        public IPromise<Sprite> LoadProfilePictureByFullURL(string fullURL)
        {
            return UrlImageUtil.LoadPictureByImageUrl(fullURL, SINGLE_PROFILE_PIC_LOAD_TIMEOUT);
        }

        /// <summary>
        /// On a hit this dispatches synchronously, so the promise is already resolved by the time
        /// the caller returns the loader.
        /// </summary>
        private bool TryGetCachedPictureById(string id, IPromise<Sprite> promise)
        {
            if (_profilePictureSpriteCache.TryGetValue(id, out Sprite cachedPicture))
            {
                promise.Dispatch(cachedPicture);

                return true;
            }

            return false;
        }

        private void OnSpritePromiseFail(BasePlayer player, IPromise<Sprite> promise)
        {
            Sprite flatAvatarSprite = GetFlatAvatarSprite(player.Avatar);
            promise.Dispatch(flatAvatarSprite);

            // Caching the fallback stops later requests for this player from retrying the failed
            // load.
            CacheProfilePicture(player, flatAvatarSprite);
        }

        private void OnSpritePromiseFail(string fullURL, IPromise<Sprite> promise)
        {
            promise.Dispatch(_defaultAvatar);

            // Unlike a null sprite in HandleSpritePromise, a failed URL load is cached, so that
            // URL is not requested again.
            CacheProfilePicture(fullURL, DefaultAvatar);
        }

        private void CacheProfilePicture(BasePlayer player, Sprite flatAvatarSprite)
        {
            // FacebookId is preferred over ImageId as the key. A player with neither id gets
            // nothing cached.
            if (!string.IsNullOrEmpty(player.FacebookId))
            {
                _profilePictureSpriteCache[player.FacebookId] = flatAvatarSprite;
            }
            else if (!string.IsNullOrEmpty(player.ImageId))
            {
                _profilePictureSpriteCache[player.ImageId] = flatAvatarSprite;
            }
        }

        private void CacheProfilePicture(string fullURL, Sprite defaultAvatarSprite)
        {
            if (!string.IsNullOrEmpty(fullURL))
            {
                _profilePictureSpriteCache[fullURL] = defaultAvatarSprite;
            }
        }

        private void HandleSpritePromise(BasePlayer player, Sprite promisedSprite, IPromise<Sprite> promise)
        {
            // A load that completes with no sprite is treated like a failure for display purposes:
            // the player's flat avatar is shown.
            if (promisedSprite == null)
            {
                Sprite flatAvatarSprite = GetFlatAvatarSprite(player.Avatar);
                promise.Dispatch(flatAvatarSprite);

                _profilePictureSpriteCache[player.Avatar.ToString()] = flatAvatarSprite;

                return;
            }

            // Dispatching before caching means the consumer is updated first. Caching then uses
            // the same FacebookId-over-ImageId key choice as the failure path.
            promise.Dispatch(promisedSprite);
            CacheProfilePicture(player, promisedSprite);
        }

        private void HandleSpritePromise(string fullURL, Sprite promisedSprite, IPromise<Sprite> promise)
        {
            if (promisedSprite == null)
            {
                Sprite defaultAvatarSprite = _defaultAvatar;
                promise.Dispatch(defaultAvatarSprite);

                //NOTE - no need to cache the DefaultAvatarSprite when there was problem retrieving the actual Sprite
                return;
            }

            promise.Dispatch(promisedSprite);

            CacheProfilePicture(fullURL, promisedSprite);
        }

        private Sprite GetFlatAvatarSprite(int avatarId)
        {
            // Sprites are fetched from AvatarsResourceProvider only once per avatar id.
            if (!_flatAvatarSpriteCache.TryGetValue(avatarId, out Sprite flatAvatarSprite))
            {
                flatAvatarSprite = AvatarsResourceProvider.GetFlatAvatarSprite(avatarId);

                // Unity's bool conversion on an Object treats both null and destroyed sprites as
                // missing. Either case falls back to the default avatar.
                if (!flatAvatarSprite)
                {
                    flatAvatarSprite = _defaultAvatar;
                }

                // Add cannot collide here because TryGetValue just missed for this key.
                _flatAvatarSpriteCache.Add(avatarId, flatAvatarSprite);
            }

            return flatAvatarSprite;
        }
    }
}
