namespace MideRel.DownloadableContent.Data
{
	/// <summary>
	/// A package with only the bundle itself; its assets are loaded by name from AssetBundle.
	/// </summary>
	public class BundlePackage : AbstractBundlePackage
	{
	}
}
