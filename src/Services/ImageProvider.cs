/*
 * Front for a private ImageLoader. Single-image requests get a fresh promise wrapping the cached
 * load, and failures are logged through the logger obtained for "Images" before being passed on.
 * Multi-image requests go straight to the loader without that logging. The logger is set in
 * PostConstruct, so GetImageSprite needs PostConstruct to have run.
 */
using BoardKings.Logs;
using MideRel.Logs;
using RSG;
using UnityEngine;

namespace BoardKings.Services {
    public class ImageProvider : IImageProvider {
        
        private const string LOGGER_PREFIX = "Images";

        private IJellyLogger _logger;

        private readonly ImageLoader _imageLoader = new ImageLoader();

        [Inject]
        public IBKLoggingService BKLoggingService { get; private set; }

        [PostConstruct]
        public void PostConstruct() {
            _logger = BKLoggingService.GetLogger(LOGGER_PREFIX);
        }

        public IPromise<Sprite> GetImageSprite(string url) {
            return GetImageSpritePromise(url);
        }

        public IPromise<Sprite[]> LoadImages(string[] urls) {
            return _imageLoader.LoadImagesPromise(urls);
        }

        private IPromise<Sprite> GetImageSpritePromise(string url) {

            // A new wrapper is made on each call, so two callers asking for one URL get distinct
            // promises backed by the same cached load.
            Promise<Sprite> promise = new Promise<Sprite>();

            _imageLoader.LoadImagePromise(url).Then(sprite => {
                promise.Resolve(sprite);
            }).Catch(exception => {
                _logger.Log(exception.Message, LogLevelType.Error);
                promise.Reject(exception);
            });

            return promise;
        }
    }
}
