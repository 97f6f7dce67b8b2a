/*
 * Decides whether each theme's assets come from the build's Resources or from a downloaded asset
 * bundle, and tracks those downloads. Initialize must run first. It reads the theme settings,
 * creates a DLC manager that uses this object to build URLs, sorts the themes into groups, and
 * starts downloads. Their promises go into _pendingBundleMap and the loaded bundles into
 * _readyBundleMap. Callers then use GetThemeReadyPromise, GetThemeSourceType and
 * GetBundleIfAvailable to wait for a theme and find it, and PrioritizeThemes to request again the
 * bundles they need now.
 */
using System;
using System.Linq;
using RSG;
using System.Collections.Generic;
using BoardKings.Game.Configuration;
using BoardKings.Utils.StrangeIoc.ApplicationLifecycle.Signals;
using BoardKings.Utils;
using BoardKings.Building.BuildingLoader.AssetBundles;
using BoardKings.Themes.ContentData;
using MideRel.Configuration.Interfaces;
using MideRel.DownloadableContent;
using MideRel.DownloadableContent.Data;
using MideRel.DownloadableContent.Interfaces;
using MideRel.Logs;
using MideRel.Utils;
using BoardKings.Logs;
using UnityEngine;

namespace BoardKings.Themes
{
	public class ThemeAssetsProvider : IDlcUrlBuilder, IThemeAssetsProvider
	{
		private const string LOGGER_PREFIX = "ThemeAssetsProvider";

		private const string BUNDLE_ROOT_URL_FORMAT = "{0}/{1}/Themes/";

		[Inject]
		public IConfigurationManager ConfigurationManager { get; private set; }

		[Inject]
		public IBKLoggingService BKLoggingService { get; set; }

		[Inject]
		public ContextBeingDestroyedSignal ContextBeingDestroyedSignal { get; private set; }

		private ThemeData[] _themesAvailableResources;
		private ThemeData[] _themesToLoadFromResources;
		private ThemeData[] _localThemesToUpdateInBackground;

		/// <summary>
		/// Theme ids whose tracked download rejected; only the Catch set up in Initialize fills
		/// this set.
		/// </summary>
		private readonly HashSet<int> _failedBundleMap = new HashSet<int>();
		/// <summary>
		/// The download callback writes each bundle here before resolving its promise. Bundles are
		/// unloaded on context teardown and when Initialize runs again.
		/// </summary>
		private readonly Dictionary<int, AssetBundle> _readyBundleMap = new Dictionary<int, AssetBundle>();
		private readonly Dictionary<int, IPromise> _pendingBundleMap = new Dictionary<int, IPromise>();

		private IDlcManager _dlcManager;

		private IJellyLogger _logger;

		private ThemeSettingsConfiguration _themeConfiguration;

		private string _baseBundleUrl;

		[PostConstruct]
		public void PostConstruct()
		{
			_logger = BKLoggingService.GetLogger(LOGGER_PREFIX);

			// Unload(false) frees the bundles but keeps assets already loaded from them alive, so
			// objects built from a theme survive teardown.
			ContextBeingDestroyedSignal.AddOnce(() =>
			{
				foreach (var assetBundle in _readyBundleMap.Values)
				{
					assetBundle.Unload(false);
				}
			});
		}

		public void Initialize(ThemeData[] themes)
		{
			// The configuration and the DLC manager must exist before
			// AnalyizeLocallyAvailableThemes runs, because it reads theme settings and queries the
			// manager's cache.
			_themeConfiguration = ConfigurationManager.GetConfiguration<ThemeSettingsConfiguration>();
			_baseBundleUrl = ConfigurationManager.GetConfiguration<BuildingLoaderAssetBundleConfiguration>().AssetBundleBaseUrl;

			_dlcManager = new DlcManager(this);

			foreach (var assetBundle in _readyBundleMap.Values)
			{
				assetBundle.Unload(false);
			}
			_readyBundleMap.Clear();
			_pendingBundleMap.Clear();
			_failedBundleMap.Clear();

			AnalyizeLocallyAvailableThemes(themes);

			// Every theme not served from Resources, apart from those updated in the background
			// below, gets a tracked download, including outdated embedded themes whose newer bundle
			// is already cached.
			var themesToDownload = themes.Where((theme) => !_themesToLoadFromResources.Contains(theme) && !_localThemesToUpdateInBackground.Contains(theme));
			foreach (ThemeData theme in themesToDownload)
			{
				// Catch records the failure and rethrows, so the stored promise still rejects for
				// anyone waiting on it.
				_pendingBundleMap[theme.ThemeId] = BeginBundleDownloadProcess(theme)
					.Catch((exception) =>
					{
						_failedBundleMap.Add(theme.ThemeId);
						throw exception;
					});
			}

			foreach (ThemeData theme in _localThemesToUpdateInBackground)
			{
				// These promises are not stored, and the embedded copy stays in use meanwhile. A
				// successful download still puts the bundle into _readyBundleMap, which
				// GetThemeSourceType then prefers.
				BeginBundleDownloadProcess(theme);
			}
		}

		private IPromise BeginBundleDownloadProcess(ThemeData theme)
		{
			Promise promise = new Promise();

			BundleDownloadParams bundleParams = CreateBundleDownloadParams(theme, ConfigurationManager);
			_dlcManager.GetBundlePackage(bundleParams, (BundlePackage package) =>
			{
				// A timeout, any error text or a missing bundle counts as failure. On success the
				// bundle is stored before Resolve, so continuations already find it.
				if (package.IsTimedout || !string.IsNullOrEmpty(package.Error) || package.AssetBundle == null)
				{
					string logFailDownloadFormat = string.Format("Get Bundle Fail {0}, e: {1}", bundleParams.BundleName, package.Error);
					_logger.Log(logFailDownloadFormat, LogLevelType.Error);
					promise.Reject(new Exception(logFailDownloadFormat));
					return;
				}

				_readyBundleMap[theme.ThemeId] = package.AssetBundle;

				promise.Resolve();
			}, false);

			return promise;
		}

		private BundleDownloadParams CreateBundleDownloadParams(
			ThemeData theme,
			IConfigurationManager configurationManager)
		{
			string bundleName = BuildBundleFilename(theme);
			// With base URL "B" and platform "P" the root becomes "B/P/Themes/". A theme missing
			// from RemoteThemes gets version 0. Cache checks and downloads both build their params
			// here.
			string rootUrl = string.Format(BUNDLE_ROOT_URL_FORMAT, _baseBundleUrl, BKPlatformUtils.GetPlatform());
			ThemeBundleData bundleData = _themeConfiguration.RemoteThemes.FirstOrDefault(themeBundle => themeBundle.Id == theme.ThemeId);
			int bundleVersion = bundleData == null ? 0: bundleData.Version;

			return new BundleDownloadParams(rootUrl, bundleName, bundleVersion, -1f, 0u, false);
		}

		private void AnalyizeLocallyAvailableThemes(ThemeData[] allThemes)
		{
			// A theme counts as embedded only if its Resources marker loads and it is listed in
			// LocalThemes. Example: embedded A has no newer remote version, B is outdated and
			// cached, C is outdated and not cached. This gives Resources = {A} and background
			// updates = {C}, while B falls to the tracked downloads.
			_themesAvailableResources = allThemes
				.Where(theme => TestThemeAvailableInResources(theme.ThemeId, theme.ThemeName))
				.Where(theme => IsThemeEmbeddedInBuild(theme.ThemeId))
				.ToArray();

			var outdatedEmbeddedThemes = _themesAvailableResources.Where(theme => IsEmbeddedThemeOutdated(theme.ThemeId)).ToArray();

			var outdatedAndCachedEmbeddedThemes = outdatedEmbeddedThemes.Where(theme => IsThemeVersionCached(theme));

			_localThemesToUpdateInBackground = outdatedEmbeddedThemes.Except(outdatedAndCachedEmbeddedThemes).ToArray();

			_themesToLoadFromResources = _themesAvailableResources.Except(outdatedEmbeddedThemes).ToArray();
		}

		bool IsEmbeddedThemeOutdated(int themeId)
		{
			// First throws if the id is absent from LocalThemes; callers pass only themes already
			// found there. Local version 2 with remote version 3 is outdated; with no remote entry
			// the theme is never outdated.
			var embeddedThemeData = _themeConfiguration.LocalThemes.First(theme => theme.Id == themeId);
			var bundleThemeData = _themeConfiguration.RemoteThemes.FirstOrDefault(theme => theme.Id == themeId);

			return bundleThemeData != null && bundleThemeData.Version > embeddedThemeData.Version;
		}

		bool IsThemeVersionCached(ThemeData theme)
		{
			return _dlcManager.IsBundleCached(CreateBundleDownloadParams(theme, ConfigurationManager));
		}

		public string BuildUrl(string serverUrl, string bundleName, int bundleVersion)
		{
			return UrlUtils.CombineUriToString(serverUrl, bundleName);
		}

		private static string BuildBundleFilename(ThemeData theme)
		{
			// Theme 4 named "Pirates" gives "05_pirates_bundle". The name is lower-cased here but
			// not in the Resources lookup.
			return ThemeNamingConsts.GetThemeRelativeFolderName(theme.ThemeId, theme.ThemeName.ToLower()) + "_bundle";
		}

		public bool IsThemeAvailable(int themeId)
		{
			// Background-updated themes report false here until their bundle arrives, even though
			// GetThemeReadyPromise resolves for them.
			bool existInLocalBundle = _readyBundleMap.ContainsKey(themeId);
			bool existInResources = _themesToLoadFromResources.Any(theme => theme.ThemeId == themeId);

			return existInLocalBundle || existInResources;
		}

		public IPromise GetThemeReadyPromise(int themeId)
		{
			// The pending entry is checked first, so a tracked theme always yields its own
			// download promise, whether settled or not.
			if (_pendingBundleMap.ContainsKey(themeId))
			{
				return _pendingBundleMap[themeId];
			}
			else if (_readyBundleMap.ContainsKey(themeId))
			{
				return Promise.Resolved();
			}
			else if(_themesToLoadFromResources.Any(theme => theme.ThemeId == themeId) || _localThemesToUpdateInBackground.Any(theme => theme.ThemeId == themeId))
			{
				return Promise.Resolved();
			}
			else if (_failedBundleMap.Contains(themeId))
			{
				return Promise.Rejected(new Exception(string.Format("The theme {0} is not available", themeId)));
			}

			return Promise.Rejected(new ArgumentException("Unknown theme id " + themeId));
		}

		public AssetBundle GetBundleIfAvailable(int themeId)
		{
			return _readyBundleMap.ContainsKey(themeId) ? _readyBundleMap[themeId] : null;
		}

		public ThemeAssetsSourceType GetThemeSourceType(int themeId)
		{
			// A loaded bundle outranks Resources, so an outdated embedded theme switches to its
			// bundle once downloaded. The second Resources check covers embedded themes still
			// awaiting their update.
			if (_readyBundleMap.ContainsKey(themeId))
			{
				return ThemeAssetsSourceType.AssetBundle;
			}
			if (_themesToLoadFromResources.Any(theme => theme.ThemeId == themeId))
			{
				return ThemeAssetsSourceType.Resources;
			}
			if (_themesAvailableResources.Any(theme => theme.ThemeId == themeId))
			{
				return ThemeAssetsSourceType.Resources;
			}
			return ThemeAssetsSourceType.AssetBundle;
		}

		public static bool TestThemeAvailableInResources(int themeId, string themeName)
		{
			string themeFolderName = ThemeNamingConsts.GetThemeRelativeFolderName(themeId, themeName);
			// Resources.Load takes paths without an extension. A theme counts as present when its
			// marker TextAsset loads.
			string themeAvailabilityTestPath = PathUtil.Combine("Themes", themeFolderName, ThemeNamingConsts.THEME_EXISTENCE_IN_RESOURCES_TEST_FLAG_PATH);
			themeAvailabilityTestPath = PathUtil.RemoveExtension(themeAvailabilityTestPath);
			TextAsset themeAvailbilityFlagFile = Resources.Load<TextAsset>(themeAvailabilityTestPath);
			return themeAvailbilityFlagFile != null;
		}

		private bool IsThemeEmbeddedInBuild(int id)
		{
			var embeddedTheme = _themeConfiguration.LocalThemes.FirstOrDefault(theme => theme.Id == id);
			return !(embeddedTheme == null);
		}

		public IPromise PrioritizeThemes(params ThemeData[] themes)
		{
			// The remaining themes are requested again with the last flag true and an empty
			// callback. Storing the bundle stays with the request started in Initialize.
			themes = themes.Where(theme => !_themesToLoadFromResources.Contains(theme) && !_readyBundleMap.ContainsKey(theme.ThemeId)).ToArray();

			foreach (ThemeData theme in themes)
			{
				BundleDownloadParams bundleParams = CreateBundleDownloadParams(theme, configurationManager: ConfigurationManager);
				_dlcManager.GetBundlePackage(bundleParams, (BundlePackage unused) => { }, true);
			}

			// Background-updated themes resolve at once. Any rejected or unknown theme rejects the
			// combined promise.
			return Promise.All(themes.Select(theme => GetThemeReadyPromise(theme.ThemeId)).ToArray());
		}

		public int GetLocalFallbackThemeId()
		{
			return 0;
		}

		public override string ToString()
		{
			return string.Join(Environment.NewLine, new[]
			{
				"ThemePackProvider status:",
				"LocalThemes:",
				string.Join("|", _themesToLoadFromResources.Select(id => id.ToString()).ToArray()),
				"Available Themes",
				string.Join("|", _readyBundleMap.Keys.Select(id => id.ToString()).ToArray()),
				"Theme Promises",
				string.Join("|", _pendingBundleMap.Select(pair => pair.Key + " " + ((Promise)pair.Value).CurState).ToArray()),
			});
		}
	}
}
