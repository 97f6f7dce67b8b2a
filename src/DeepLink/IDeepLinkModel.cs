/*
 * Checks for deep links, resolving a promise with the deep link data.
 */
using RSG;

namespace BoardKings.DeepLink
{
    public interface IDeepLinkModel
    {
        IPromise<DeepLinkData> CheckForDeepLinks();
    }
}
