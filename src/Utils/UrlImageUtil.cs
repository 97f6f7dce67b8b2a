/*
 * Turns remote image URLs into sprites. Each loader runs a texture-cache coroutine on a shared
 * helper object and turns that coroutine's CaughtException and GotValue events into a promise. One
 * loader returns a StrangeIoC promise and the other two return RSG promises. Each sprite covers
 * the whole texture, with its pivot at the bottom-left corner. Null or empty input fails the
 * promise at once, before any coroutine starts; otherwise the promise settles later on whichever
 * event the coroutine raises.
 */
using MideRel.Coroutines;
using MideRel.Extensions;
using MideRel.Textures;
using MideRel.Textures.Composites;
using MideRel.Utils;
using RSG;
using System;
using System.Collections.Generic;
using UnityEngine;
using BoardKings.Utils.RSGPromiseExtensions;

namespace BoardKings.Utils
{
    public static class UrlImageUtil 
    {
        static string ERROR_LOAD_FORMAT = "Failed to load image from {0}";
        static string ERROR_LOAD_MULTIPLE_FORMAT = "Failed to load images from {0}";
        static string ERROR_NULL_FORMAT = "Image Url must not be null";

        /// <summary>
        /// StrangeIoC variant: failures go through ReportFail and a loaded texture is delivered
        /// with Dispatch, with no check of the promise's current state.
        /// </summary>
        public static strange.extensions.promise.api.IPromise<Sprite> LoadPictureByImageUrl(string imageUrl, int loadTimeout)
        {
            strange.extensions.promise.impl.Promise<Sprite> promise = new strange.extensions.promise.impl.Promise<Sprite>();

            if (string.IsNullOrEmpty(imageUrl))
            {
                promise.ReportFail(new Exception(ERROR_NULL_FORMAT));
                return promise;
            }

            var jellyCoroutine = JellyMonoHelper.HelperGameObject.StartJellyCoroutine<TextureLoadData>(JellyTextureCacheManager.GetTexture(imageUrl, loadTimeout));
            jellyCoroutine.CaughtException += () => { promise.ReportFail(new Exception(string.Format(ERROR_LOAD_FORMAT, imageUrl))); };
            jellyCoroutine.GotValue += (TextureLoadData data) =>
            {
                if (data.DidLoad)
                {
                    var sprite = Sprite.Create(data.Texture, new Rect(0, 0, data.Texture.width, data.Texture.height), Vector2.zero);
                    promise.Dispatch(sprite);
                }
                else
                {
                    promise.ReportFail(new Exception(string.Format(ERROR_LOAD_FORMAT, imageUrl)));
                }
            };

            return promise;
        }

        /// <summary>
        /// RSG variant whose default timeout of 50 is passed straight to the texture cache; a
        /// thrown coroutine exception and a load flagged as not done both reject, with the URL in
        /// the message.
        /// </summary>
        public static IPromise<Sprite> LoadImageByUrl(string imageUrl, int loadTimeout = 50)
        {
            Promise<Sprite> promise = new Promise<Sprite>();

            if(imageUrl.IsNullOrEmpty())
            {
                promise.RejectWithGenericException(ERROR_NULL_FORMAT);
                return promise;
            }

            var jellyCoroutine = JellyMonoHelper.HelperGameObject.StartJellyCoroutine<TextureLoadData>(JellyTextureCacheManager.GetTexture(imageUrl, loadTimeout));

            jellyCoroutine.CaughtException += () =>
                                              {
                                                  promise.RejectWithGenericException(string.Format(ERROR_LOAD_FORMAT, imageUrl));
                                              };
            jellyCoroutine.GotValue += (TextureLoadData data) =>
            {
                if (data.DidLoad)
                {
                    Sprite sprite = Sprite.Create(data.Texture, new Rect(0, 0, data.Texture.width, data.Texture.height), Vector2.zero);
                    // Resolves only while still pending, so a promise already rejected by
                    // CaughtException is left alone.
                    if (promise.CurState != PromiseState.Pending) return;
                    promise.Resolve(sprite);
                }
                else
                {
                    promise.RejectWithGenericException(string.Format(ERROR_LOAD_FORMAT, imageUrl));
                }
            };
            return promise;
        }

        /// <summary>
        /// Loads several URLs through the cache one request at a time, with caching on, and
        /// resolves with sprites for only the textures that arrived. Example: three URLs where the
        /// second fails give a two-element array, so array positions no longer match URL positions.
        /// </summary>
        public static IPromise<Sprite[]> LoadImagesByUrls(string[] imageUrls, int loadTimeout = 50)
        {
            Promise<Sprite[]> promise = new Promise<Sprite[]>();

            // A null or empty array is rejected with the same message used for a missing single
            // URL.
            if (imageUrls.IsNullOrEmpty())
            {
                promise.RejectWithGenericException(ERROR_NULL_FORMAT);
                return promise;
            }

            var jellyCoroutine = JellyMonoHelper.HelperGameObject.StartJellyCoroutine<TexturesLoadData>(JellyTextureCacheManager.GetTextures(imageUrls, loadTimeout, cacheTextures: true, maxConcurrentRequests: 1));
            jellyCoroutine.CaughtException += () => promise.RejectWithGenericException(string.Format(ERROR_LOAD_MULTIPLE_FORMAT, string.Join(", ", imageUrls)));
            jellyCoroutine.GotValue += (TexturesLoadData data) =>
            {
                // Rejects only when no DidLoad flag is true, so a partial success still resolves.
                var didAnyLoadSuccessfully = DidAnyTexturesSucceed(data);
                if (didAnyLoadSuccessfully)
                {
                    var loadedTextures = ValidTexturesInData(data);
                    var sprites = new Sprite[loadedTextures.Count];
                    for (int i = 0; i < loadedTextures.Count; ++i)
                    {
                        var currentTexture = loadedTextures[i];
                        Sprite sprite = Sprite.Create(currentTexture, new Rect(0, 0, currentTexture.width, currentTexture.height), Vector2.zero);
                        sprites[i] = sprite;
                    }

                    if (promise.CurState != PromiseState.Pending) return;
                    promise.Resolve(sprites);
                }
                else
                {
                    promise.RejectWithGenericException(string.Format(ERROR_LOAD_MULTIPLE_FORMAT, string.Join(", ", imageUrls)));
                }
            };

            return promise;
        }

        /// <summary>
        /// Collects the non-null entries of data.Textures in their original order; these entries,
        /// not the DidLoad flags, decide which sprites are built.
        /// </summary>
        static List<Texture2D> ValidTexturesInData(TexturesLoadData data)
        {
            var loadedTextures = new List<Texture2D>();
            foreach (var texture in data.Textures)
            {
                if (texture != null)
                {
                    loadedTextures.Add(texture);
                }
            }

            return loadedTextures;
        }
        
        /// <summary>
        /// Returns true on the first true DidLoad flag; an empty flag collection yields false.
        /// </summary>
        static bool DidAnyTexturesSucceed(TexturesLoadData data)
        {
            var anyLoaded = false;
            foreach (var didLoad in data.DidLoad)
            {
                if (didLoad)
                {
                    return true;
                }
            }

            return anyLoaded;
        }
    }
}
