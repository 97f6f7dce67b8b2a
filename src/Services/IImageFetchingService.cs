/*
 * Loads a sprite from a url as a promise; timeout defaults to 50.
 */
using RSG;
using UnityEngine;

namespace BoardKings.Services
{
    public interface IImageFetchingService
    {
        IPromise<Sprite> LoadImage(string url, float timeout = 50f);
    }
}
