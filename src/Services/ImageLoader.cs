/*
 * Caches one sprite promise per URL, created by UrlImageUtil.LoadImageByUrl with a timeout of 50,
 * so every request for the same URL shares a single load.
 */
using System.Collections.Generic;
using BoardKings.Utils;
using RSG;
using UnityEngine;

namespace BoardKings.Services {
    public class ImageLoader {

        private readonly Dictionary<string, IPromise<Sprite>> _imageCache = new Dictionary<string, IPromise<Sprite>>();
        public IPromise<Sprite[]> LoadImagesPromise(string[] urls) {

            Promise<Sprite[]> finalPromise = new Promise<Sprite[]>();
            Sprite[] loadedSprites = new Sprite[urls.Length];
            IPromise[] promises = new IPromise[urls.Length];

            for (int i = 0; i < urls.Length; i++) {
                // Copied on each iteration so every callback writes its own slot. The result array
                // keeps the order of urls, and duplicate URLs share one cached promise but fill
                // separate slots.
                int cachedI = i;
                string url = urls[i];

                if (!_imageCache.ContainsKey(url)) {
                    IPromise<Sprite> spritePromise = UrlImageUtil.LoadImageByUrl(url, 50);
                    _imageCache[url] = spritePromise;
                }

                promises[i] = _imageCache[url].Then(sprite => loadedSprites[cachedI] = sprite).Finally(null);
            }

            // loadedSprites is handed over only after every per-URL promise has run its Then.
            Promise.All(promises).Then(() => {
                finalPromise.Resolve(loadedSprites);
            });

            return finalPromise;
        }

        public IPromise<Sprite> LoadImagePromise(string url) {

            IPromise<Sprite> promise;

            if (!_imageCache.TryGetValue(url, out promise)) {
                promise = UrlImageUtil.LoadImageByUrl(url, 50);
                _imageCache[url] = promise;
            }

            return promise;
        }
    }
}
