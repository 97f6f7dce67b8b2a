using UnityEngine;

namespace MideRel.DownloadableContent.Data
{
	/// <summary>
	/// A loaded bundle, or the error (or timeout) that stopped it. Subclasses declare
	/// [BundleMember] properties that the manager fills from the bundle.
	/// </summary>
	public abstract class AbstractBundlePackage
	{
		public string BundleName { get; set; }
		public AssetBundle AssetBundle { get; set; }
		public string Error { get; set; }
		public bool IsTimedout { get; set; }

		public bool IsDownloadedSuccessfully
		{
			get { return string.IsNullOrEmpty(Error) && !IsTimedout; }
		}
	}
}
