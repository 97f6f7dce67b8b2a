using MideRel.DownloadableContent;
using MideRel.DownloadableContent.Data;
using RSG;
using System.Collections.Generic;
using UnityEngine;
using BoardKings.LoginSettings;
using BoardKings.Utils.RSGPromiseExtensions;
using MideRel.DownloadableContent.Interfaces;
using BoardKings.Utils;

namespace BoardKings.Board.Services
{
	/// <summary>
	/// Downloads layout bundles and caches one promise per layout id; it also builds the bundle
	/// URLs the DLC manager requests.
	/// </summary>
	public class LayoutLoader : IDlcUrlBuilder
	{
		public const string LAYOUT_ASSET_NAME = "layoutconfig";
		private const string BUNDLE_ROOT_URL_FORMAT = "{0}/{1}/Layouts/";
		private const string BUNDLE_ERROR_FORMAT = "Error for bundle {0}, {1}";

		private IDlcManager _dlcManager;
		private string _assetBundleBaseUrl;

		private List<AssetBundle> _bundlesToReset = new List<AssetBundle>();
		/// <summary>
		/// Promises are cached, not results, so concurrent requests share a single download.
		/// </summary>
		private Dictionary<string, IPromise<SO_LayoutConnections>> _layoutCache = new Dictionary<string, IPromise<SO_LayoutConnections>>();

		public void Initialize(string assetBundleBaseUrl)
		{
			_dlcManager = new DlcManager(this);
			_assetBundleBaseUrl = assetBundleBaseUrl;
		}

		public IPromise<SO_LayoutConnections> GetLayoutPromise(LayoutBundleData layoutData)
		{
			IPromise<SO_LayoutConnections> promise;
			if(!_layoutCache.TryGetValue(layoutData.Id, out promise))
			{
				promise = GetLayoutFromRemotePromise(layoutData);

				// Layout not in cache, build new one and add to cache so it never has to be loaded again; a rejected one is dropped so it can be retried
				_layoutCache.Add(layoutData.Id, promise);
				var cachedPromise = promise;
				promise.Catch(ex =>
				{
					IPromise<SO_LayoutConnections> current;
					if(_layoutCache.TryGetValue(layoutData.Id, out current) && current == cachedPromise)
					{
						_layoutCache.Remove(layoutData.Id);
					}
				});
			}

			return promise;
		}

		private IPromise<SO_LayoutConnections> GetLayoutFromRemotePromise(LayoutBundleData layoutData)
		{
			var layoutPromise = new Promise<SO_LayoutConnections>();

			var bundleData = CreateBundleDownloadParams(layoutData);

			// Cannot set generic type since we want the BundlePackage as well to retrieve the AssetBundle to clean up later
			_dlcManager.GetBundlePackage<BundlePackage>(bundleData,
			    delegate (BundlePackage package)
				{
					// Reject Promise if anything went wrong with the download (Timeout/404 handled in coroutine, No AssetBundle loaded...) 
					if (package.IsTimedout || !string.IsNullOrEmpty(package.Error) || package.AssetBundle == null)
					{
						string errorMessage = string.Format(BUNDLE_ERROR_FORMAT, layoutData.Id, package.Error);

						layoutPromise.RejectWithGenericException(errorMessage);
					}
					else
					{
						var layoutObject = package.AssetBundle.LoadAsset(LAYOUT_ASSET_NAME);
						var layoutConnections = layoutObject as SO_LayoutConnections;
						layoutPromise.Resolve(layoutConnections);
						// The bundle is kept loaded so Reset can unload it along with the loaded
						// asset.
						_bundlesToReset.Add(package.AssetBundle);
					}
				},
				// Not persistent, we always want to have the latest version of our Layout
				false);

			return layoutPromise;
		}

		private BundleDownloadParams CreateBundleDownloadParams(LayoutBundleData layoutData)
		{
			var bundleUrl = string.Format(BUNDLE_ROOT_URL_FORMAT, _assetBundleBaseUrl, BKPlatformUtils.GetPlatform());
			// The bundle name is lower-cased.
			var bundleData = new BundleDownloadParams(bundleUrl, layoutData.Id.ToLower(), layoutData.Version, -1f, 0u, false);
			return bundleData;
		}

		/// <summary>
		/// The version is not part of the URL, so every version maps to the same address.
		/// </summary>
		public string BuildUrl(string serverUrl, string bundleName, int bundleVersion)
		{
			return UrlUtils.CombineUriToString(serverUrl, bundleName);
		}

		/// <summary>
		/// Unloads with true, which also destroys objects loaded from these bundles, so returned
		/// layouts become unusable; the cache is cleared so the next request downloads again.
		/// </summary>
		public void Reset()
		{
			if(_bundlesToReset == null)
			{
				return;
			}

			foreach(var assetBundle in _bundlesToReset)
			{
				assetBundle.Unload(true);
			}
			_bundlesToReset.Clear();
			_layoutCache.Clear();
		}
	}
}
