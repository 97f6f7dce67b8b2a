/*
 * Builds a bundle URL as the server URL plus the lower-cased bundle name; the version is ignored.
 */
using MideRel.DownloadableContent.Interfaces;

namespace BoardKings.Building.BuildingLoader.AssetBundles
{
    public class BKDlcUrlBuilder : IDlcUrlBuilder
    {
        public string BuildUrl(string serverUrl, string bundleName, int bundleVersion)
        {
            return $"{serverUrl}/{bundleName.ToLower()}";
        }
    }
}
