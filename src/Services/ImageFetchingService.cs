/*
 * Downloads an image by URL through WebUtils.LoadAsset and turns it into a Sprite with a centered
 * pivot, delivered through a promise. PostConstruct has to run first: it picks the texture format
 * once, and UnpackResponseToSpritePromise decodes every image into a texture of that format. A
 * failed download and a WWW error are both logged and turned into a rejected promise.
 */
using System;
using BoardKings.Utils;
using MideRel.Logs;
using RSG;
using UnityEngine;

namespace BoardKings.Services
{
    public class FetchingImageData
    {
        public FetchingImageData(string url)
        {
            Url = url;
        }

        public string Url { get; private set; }

        public Sprite Sprite { get; set; }
    }
    
    public class ImageFetchingService : IImageFetchingService
    {
        private TextureFormat _supportedFormat = TextureFormat.ARGB32;
        /// <summary>
        /// Checked in this order, so DXT5 wins over ETC2_RGBA8 and ETC2_RGBA8 wins over ATC_RGBA8;
        /// if the device supports none of them, ARGB32 stays.
        /// </summary>
        private TextureFormat[] _attemptingFormats = {TextureFormat.DXT5, TextureFormat.ETC2_RGBA8, TextureFormat.ATC_RGBA8};

        [PostConstruct]
        public void PostConstruct()
        {
            for (int i = 0; i < _attemptingFormats.Length; i++)
            {
                if (SystemInfo.SupportsTextureFormat(_attemptingFormats[i]))
                {
                    _supportedFormat = _attemptingFormats[i];
                    break;
                }
            }
        }
        
        public IPromise<Sprite> LoadImage(string url, float timeout = 50)
        {
            Promise<Sprite> imageReadyPromise = new Promise<Sprite>();

            WebUtils.LoadAsset(url, timeout, true)
                .Then(www => { UnpackResponseToSpritePromise(www, imageReadyPromise); })
                .Catch(e =>
                {
                    string errorMessage = string.Format("Failed to load image from web. exception: {0}", e);
                    JalsaVio.Log(errorMessage, LogLevelType.Error);
                    imageReadyPromise.Reject(new Exception(errorMessage));
                });

            // The promise is returned before the download finishes and settles later from the Then
            // or Catch callback.
            return imageReadyPromise;
        }

        private void UnpackResponseToSpritePromise(WWW www, Promise<Sprite> imageReadyPromise)
        {
            if (!String.IsNullOrEmpty(www.error))
            {
                string errorMessage = string.Format("Failed to load image from web. WWW error: {0}", www.error);
                JalsaVio.Log(errorMessage, LogLevelType.Error);
                imageReadyPromise.Reject(new Exception(errorMessage));
            }
            else
            {
                // The texture starts at 0 by 0. LoadImageIntoTexture sizes it to the image, and
                // the sprite rect then reads tex.width and tex.height, so the sprite spans the
                // whole image.
                Texture2D tex = new Texture2D(0, 0, _supportedFormat, false);
                www.LoadImageIntoTexture(tex);
                imageReadyPromise.Resolve(Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f)));
            }
        }
    }
}
