/*
 * Promise-based sprite access for one url or an array of urls.
 */
using RSG;
using UnityEngine;

namespace BoardKings.Services
{
    public interface IImageProvider
    {
        IPromise<Sprite> GetImageSprite(string url);
        IPromise<Sprite[]> LoadImages(string[] urls);
    }
}
