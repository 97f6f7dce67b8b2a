/*
 * Builds a bundle's download url from server url, name and version.
 */
namespace MideRel.DownloadableContent.Interfaces
{
	public interface IDlcUrlBuilder
	{
		string BuildUrl(string serverUrl, string bundleName, int bundleVersion);
	}
}
