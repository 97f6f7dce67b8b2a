/*
 * Loads bundles on request and shares each load between all callers for the same name and version.
 * GetBundlePackage answers at once from a bundle already loaded. Otherwise it adds the caller's
 * callback to _waiting under the key, and only the first request for a key enqueues a load.
 * StartNext starts Load coroutines while download slots are free. Load downloads and unpacks if
 * needed, opens the bundle, stores it, calls every waiting callback and then refills the slots.
 * Fill sets the package's asset properties by reflection.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Reflection;
using MideRel.DownloadableContent.Data;
using MideRel.DownloadableContent.Interfaces;
using MideRel.Utils;
using UnityEngine;

namespace MideRel.DownloadableContent
{
	/// <summary>
	/// Loads asset bundles. A bundle at a local path (or file:// url) is a folder of assets and is
	/// loaded from there; a bundle on a web server is a zip of that folder, downloaded over WWW and
	/// unpacked into the cache folder "{persistentDataPath}/Bundles/{name}_{version}". Loaded bundles
	/// are kept until the caller unloads them; at most MAX_DOWNLOADS downloads run at once.
	/// </summary>
	public class DlcManager : IDlcManager
	{
		private const int MAX_DOWNLOADS = 2;

		private readonly IDlcUrlBuilder _urlBuilder;
		/// <summary>
		/// Keyed by Key(); only successful loads are stored.
		/// </summary>
		private readonly Dictionary<string, AssetBundle> _loadedBundles = new Dictionary<string, AssetBundle>();
		/// <summary>
		/// A key present here means its load is queued or running, so later requests attach to it
		/// instead of loading again.
		/// </summary>
		private readonly Dictionary<string, List<Action<AssetBundle, string, bool>>> _waiting = new Dictionary<string, List<Action<AssetBundle, string, bool>>>();
		/// <summary>
		/// A linked list, so high-priority requests can be put at the front.
		/// </summary>
		private readonly LinkedList<BundleDownloadParams> _queue = new LinkedList<BundleDownloadParams>();
		/// <summary>
		/// Incremented in StartNext and decremented at the end of Load.
		/// </summary>
		private int _runningDownloads;

		public DlcManager(IDlcUrlBuilder urlBuilder)
		{
			_urlBuilder = urlBuilder;
		}

		public static string CacheFolder
		{
			get { return Path.Combine(Application.persistentDataPath, "Bundles"); }
		}

		public bool IsBundleCached(BundleDownloadParams bundleParams)
		{
			if (bundleParams == null)
			{
				return false;
			}
			AssetBundle loaded;
			// Cached means loaded in memory, or its folder exists: the local folder for a local
			// root, otherwise the cache folder.
			return (_loadedBundles.TryGetValue(Key(bundleParams), out loaded) && loaded != null)
				|| Directory.Exists(LocalPath(bundleParams) ?? CachePath(bundleParams));
		}

		public void GetBundlePackage<T>(BundleDownloadParams bundleParams, Action<T> callback, bool isHighPriority = false) where T : AbstractBundlePackage, new()
		{
			// A package is always created and delivered, even on error; BundleName is null when
			// there are no parameters.
			var package = new T { BundleName = bundleParams == null ? null : bundleParams.BundleName };
			if (bundleParams == null)
			{
				package.Error = "No bundle parameters";
				Deliver(package, callback);
				return;
			}
			if (bundleParams.IgnoreIfCached && IsBundleCached(bundleParams))
			{
				// Delivered without assets and without an error; nothing is loaded or filled.
				Deliver(package, callback);
				return;
			}

			string key = Key(bundleParams);
			AssetBundle loaded;
			if (_loadedBundles.TryGetValue(key, out loaded) && loaded != null)
			{
				Fill(package, loaded);
				Deliver(package, callback);
				return;
			}

			List<Action<AssetBundle, string, bool>> waiting;
			// A later request for a key already in flight only attaches its callback. Its
			// isHighPriority is ignored, so a bundle queued at the back stays there.
			bool alreadyRequested = _waiting.TryGetValue(key, out waiting);
			if (!alreadyRequested)
			{
				waiting = new List<Action<AssetBundle, string, bool>>();
				_waiting[key] = waiting;
			}
			// Each waiter fills its own package from the same bundle, with the load's error and
			// timeout.
			waiting.Add((bundle, error, timedOut) =>
			{
				package.Error = error;
				package.IsTimedout = timedOut;
				if (bundle != null)
				{
					Fill(package, bundle);
				}
				Deliver(package, callback);
			});

			if (alreadyRequested)
			{
				return;
			}
			if (isHighPriority)
			{
				_queue.AddFirst(bundleParams);
			}
			else
			{
				_queue.AddLast(bundleParams);
			}
			StartNext();
		}

		private void StartNext()
		{
			// Example with MAX_DOWNLOADS 2: requests A, B and C start A and B; C waits until one
			// of them finishes and Load calls StartNext.
			while (_runningDownloads < MAX_DOWNLOADS && _queue.Count > 0)
			{
				var bundleParams = _queue.First.Value;
				_queue.RemoveFirst();
				_runningDownloads++;
				JellyMonoHelper.HelperGameObject.StartCoroutine(Load(bundleParams));
			}
		}

		private IEnumerator Load(BundleDownloadParams bundleParams)
		{
			string error = null;
			bool timedOut = false;
			string folder = LocalPath(bundleParams) ?? CachePath(bundleParams);

			// Downloads only when the folder is missing and the root is not local. A missing local
			// folder goes straight to loading and ends as "Bundle not found".
			if (!Directory.Exists(folder) && LocalPath(bundleParams) == null)
			{
				var www = new WWW(_urlBuilder.BuildUrl(bundleParams.Url, bundleParams.BundleName, bundleParams.Version));
				float deadline = Time.unscaledTime + bundleParams.Timeout;
				// timedOut is reassigned on every pass. A Timeout of 0 or less never times out;
				// with Timeout 10 started at t=3, polling stops at t=13.
				while (!www.isDone && !(timedOut = bundleParams.Timeout > 0f && Time.unscaledTime >= deadline))
				{
					yield return null;
				}
				error = timedOut ? "Timed out" : www.error;
				if (!timedOut && string.IsNullOrEmpty(error))
				{
					// Unpacks only after a download with no error.
					error = Unpack(www.bytes, folder);
				}
				www.Dispose();
			}

			AssetBundle bundle = null;
			if (string.IsNullOrEmpty(error) && !timedOut)
			{
				bundle = AssetBundle.LoadFromFile(folder);
				if (bundle == null)
				{
					error = "Bundle not found: " + folder;
				}
				else
				{
					// Stored so later requests are answered without loading again.
					_loadedBundles[Key(bundleParams)] = bundle;
				}
			}

			// Decremented before the callbacks run, so a request made from a callback can take the
			// freed slot.
			_runningDownloads--;
			string key = Key(bundleParams);
			List<Action<AssetBundle, string, bool>> waiting;
			if (_waiting.TryGetValue(key, out waiting))
			{
				// Removed before delivering, so a callback that asks again starts a fresh entry,
				// or is served from _loadedBundles.
				_waiting.Remove(key);
				foreach (var deliver in waiting)
				{
					deliver(bundle, error, timedOut);
				}
			}
			StartNext();
		}

		private static string Unpack(byte[] data, string folder)
		{
			try
			{
				using (var archive = new ZipArchive(new MemoryStream(data)))
				{
					archive.ExtractToDirectory(folder, true);
				}
				return null;
			}
			catch (Exception e)
			{
				// A partly unpacked folder is deleted so that neither IsBundleCached nor a later
				// Load treats it as cached.
				if (Directory.Exists(folder))
				{
					Directory.Delete(folder, true);
				}
				return "Unable to unpack bundle: " + e.Message;
			}
		}

		/// <summary>
		/// Sets every [BundleMember] property from the bundle; a missing asset is reported as the
		/// package's error.
		/// </summary>
		private static void Fill(AbstractBundlePackage package, AssetBundle bundle)
		{
			package.AssetBundle = bundle;
			// Only public instance properties marked BundleMember are filled; each asset is loaded
			// by its name and the property's type.
			foreach (var property in package.GetType().GetProperties(BindingFlags.Instance | BindingFlags.Public))
			{
				var member = property.GetCustomAttribute<BundleMemberAttribute>();
				if (member == null)
				{
					continue;
				}
				var asset = bundle.LoadAsset(member.AssetName, property.PropertyType);
				if (asset == null)
				{
					package.Error = "Missing bundle member " + member.AssetName;
					// The remaining members are still filled; if several are missing, only the
					// last one is named in the error.
					continue;
				}
				property.SetValue(package, asset, null);
			}
		}

		private static void Deliver<T>(T package, Action<T> callback)
		{
			if (callback != null)
			{
				callback(package);
			}
		}

		private static string Key(BundleDownloadParams bundleParams)
		{
			// For example, "castle" with Version 3 gives "castle_3".
			return bundleParams.BundleName + "_" + bundleParams.Version;
		}

		private static string CachePath(BundleDownloadParams bundleParams)
		{
			return Path.Combine(CacheFolder, Key(bundleParams));
		}

		/// <summary>
		/// The bundle's folder when the root is local (a path or file:// url), otherwise null.
		/// </summary>
		private string LocalPath(BundleDownloadParams bundleParams)
		{
			string url = _urlBuilder.BuildUrl(bundleParams.Url, bundleParams.BundleName, bundleParams.Version);
			Uri uri;
			if (string.IsNullOrEmpty(url) || !Uri.TryCreate(url, UriKind.Absolute, out uri))
			{
				return string.IsNullOrEmpty(url) ? null : Path.GetFullPath(url);
			}
			return uri.IsFile ? uri.LocalPath : null;
		}
	}
}
