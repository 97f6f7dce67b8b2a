using System;
using MideRel.DownloadableContent.Data;

namespace MideRel.DownloadableContent.Interfaces
{
	public interface IDlcManager
	{
		/// <summary>
		/// Loads (downloading when needed) the bundle and calls back once with the package.
		/// High priority requests go before the queued ones.
		/// </summary>
		void GetBundlePackage<T>(BundleDownloadParams bundleParams, Action<T> callback, bool isHighPriority = false) where T : AbstractBundlePackage, new();

		bool IsBundleCached(BundleDownloadParams bundleParams);
	}
}
