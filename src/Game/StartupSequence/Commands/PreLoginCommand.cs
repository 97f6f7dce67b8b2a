/*
 * Downloads a JSON settings file from the static files server before login and spreads its values
 * across configuration objects, feature flags, Facebook permissions and the loading tips.
 * InternalExecute builds the URL, creates the promise it publishes on LoginContext, and starts
 * RequestJson. A successful load goes through HandleResponse, which parses the text into
 * PreLoginData and runs ProcessPreLoginData. A failed load goes to OnFailure, which retries once
 * before showing the no-connection fallback. The outcome is reported to preloading analytics and
 * signalled through the shared promise: dispatched on success, failed otherwise. The stored
 * forceFail flag sends even a successful download down the failure path.
 */
using System;
using System.Collections.Generic;
using BoardKings.Analytics;
using BoardKings.Analytics.Events.Preloading;
using BoardKings.Building.BuildingLoader.AssetBundles;
using BoardKings.Building.BuildingLoader.ProxyCached;
using BoardKings.External.Facebook;
using BoardKings.Game.Communication;
using BoardKings.Game.Communication.Server;
using BoardKings.Game.Configuration;
using BoardKings.Game.FeatureFlags;
using BoardKings.Game.StartupSequence.Context;
using BoardKings.Landmarks.Data;
using BoardKings.LoginSettings;
using BoardKings.Preloader;
using BoardKings.Preloader.Signals;
using BoardKings.Themes.ContentData;
using BoardKings.Twitter;
using BoardKings.Utils;
using BoardKings.Utils.Monitoring;
using MideRel.Configuration.BuiltIn;
using MideRel.Extensions;
using MideRel.Facebook.DataTypes.Permissions;
using MideRel.InfraClient.Logging;
using MideRel.InfraClient.Logging.Configuration;
using UnityEngine;

namespace BoardKings.Game.StartupSequence.Commands {
    public class PreLoginCommand : BaseStartupCommand {
        /// <summary>
        /// Passed as the response code for every successful load, since the real status of the
        /// download is never read; a forced failure reports this code too.
        /// </summary>
        private const int OK_RESPONSE_CODE = 200;
        /// <summary>
        /// Timeout handed to each WebUtils.LoadAsset call, the retry included.
        /// </summary>
        private const float DEFAULT_TIMEOUT = 20.0f;
        /// <summary>
        /// Number of extra attempts after the first failure: with 1, the first failure retries and
        /// the second falls back, so at most two requests are made.
        /// </summary>
        private const int DEFAULT_MAX_RETRIES = 1;
        private const string UNABLE_TO_DESERIALIZE_ERROR = "Unable to deserialize the received JSON";
        
        /// <summary>
        /// Created on each execution and also stored on LoginContext so other startup code can wait
        /// on it; it is dispatched after the data is applied, or failed after the last attempt.
        /// </summary>
        private strange.extensions.promise.impl.Promise _preLoginPromise;
        /// <summary>
        /// Count of retries already made, reset in InternalExecute and compared against
        /// DEFAULT_MAX_RETRIES in OnFailure.
        /// </summary>
        private int _currentRetries;
        /// <summary>
        /// Full URL of the prelogin file, kept so OnFailure can repeat the same request.
        /// </summary>
        private string _preLoginJSONUrl;
        /// <summary>
        /// Copy of the execute argument; when true, HandleResponse fails even a successful download
        /// and OnFailure skips the retry.
        /// </summary>
        private bool _forceFail;

        [Inject] public LoadLoadingTipsSignal LoadLoadingTipsSignal { get; private set; }
        [Inject] public IBKFacebookService BKFacebookService { get; private set; }
        [Inject] public IBKLoadingService LoadingService { get; private set; }
        [Inject] public IConnectivityService ConnectivityService { get; private set; }

        protected override void InternalExecute(bool forceFail) {
            _forceFail = forceFail;
            // Reset so that each execution gets its own single retry.
            _currentRetries = 0;

            var staticFilesServerConfiguration = ConfigurationManager.GetConfiguration<StaticFilesServerConfiguration>();
            var buildConfiguration = ConfigurationManager.GetConfiguration<BuildConfiguration>();
            
            // Joins the repository URL with the bundle version and appends a trailing slash before
            // the file name is joined on, so the file name follows the version segment.
            _preLoginJSONUrl = UrlUtils.CombineUriToString(staticFilesServerConfiguration.RepositoryUrl, buildConfiguration.BundleVersion) + "/";
            _preLoginJSONUrl = UrlUtils.CombineUriToString(_preLoginJSONUrl, staticFilesServerConfiguration.PreLoginFileName);
            _preLoginPromise = new strange.extensions.promise.impl.Promise();

            // Published before the request starts, so consumers of LoginContext already hold the
            // promise while the download is still running.
            LoginContext.PreLoginPromise = _preLoginPromise;
            RequestJson(_preLoginJSONUrl);
        }

        #region Network

        private void RequestJson(string url) {
            WebUtils.LoadAsset(url, DEFAULT_TIMEOUT)
                    .Then(www => {
                        // The status is not taken from www; OK_RESPONSE_CODE is passed instead.
                        // Progress jumps to 1 only after HandleResponse returns, and that also
                        // happens on a forced failure.
                        HandleResponse(OK_RESPONSE_CODE, www.text);
                        LoadingService.ReportProgress<PreLoginCommand>(1f);
                    })
                    .Catch(exception => {
                    // A failed download has no code available here, so 0 is passed, and that 0
                    // reaches the failure analytics event.
                    OnFailure(0, exception);
                    });
        }

        /// <summary>
        /// Handles JSON received from server.
        /// </summary>
        /// <param name="loadedText">JSON retrieved from server.</param>
        private void HandleResponse(int responseCode, string loadedText) {
            // A forced failure discards the downloaded text and goes straight to OnFailure, which
            // will not retry because _forceFail is set.
            if (_forceFail) {
                OnFailure(responseCode, new Exception(FORCE_FAIL_MESSAGE));
                return;
            }

            string preLoginJson = loadedText;
            var preLoginData = new PreLoginData();

            // Half progress marks that the download has finished but the data is not yet applied.
            LoadingService.ReportProgress<PreLoginCommand>(.5f);

            // Defaults are filled in first because Unity's FromJsonOverwrite writes only the
            // fields present in the JSON, so any field the file omits keeps its preconfigured
            // value.
            preLoginData.InitializePreconfiguredValues(ConfigurationManager, FeatureFlagsModel, BKFacebookService);
            
            // Using Unity's JSON deserializer.
            JsonUtility.FromJsonOverwrite(preLoginJson, preLoginData);
            ProcessPreLoginData(preLoginData);
            // Reported before the promise is dispatched, so the success event comes ahead of any
            // work that resumes on dispatch.
            ReportToPreloadingAnalytics(true);
            _preLoginPromise.Dispatch();
        }

        private void OnFailure(int responseCode, Exception ex) {
            // Example with DEFAULT_MAX_RETRIES of 1: the first failure sees 0 < 1, increments to 1
            // and requests again; the second failure sees 1 < 1 as false and falls back. A forced
            // failure never retries.
            bool shouldRetry = !_forceFail && _currentRetries < DEFAULT_MAX_RETRIES;

            // Need to retry?
            if (shouldRetry) {
                _currentRetries++;
                RequestJson(_preLoginJSONUrl);
            } else {
                // Order when giving up: show the no-connection UI, send the failure analytics
                // event with the code and exception, then fail the shared promise.
                OnFallBack();
                ReportToPreloadingAnalytics(false, responseCode, ex);
                _preLoginPromise.ReportFail(ex);
            }
        }

        /// <summary>
        /// The only fallback is the connectivity service's no-connection display; no default data
        /// is applied here.
        /// </summary>
        private void OnFallBack() {
            ConnectivityService.ShowNoConnection();
        }

        #endregion

        #region Process PreLogin Data

        /// <summary>
        /// Applies each section of the parsed data in a fixed order. Analytics feature flags go
        /// first, and the infra logging configuration is written before the logging service is
        /// reinitialized at the end, so the service picks up the new values.
        /// </summary>
        private void ProcessPreLoginData(PreLoginData preLoginData)
        {
            UpdateFeatureFlags(preLoginData);
            UpdateLoadingTips(preLoginData);
            UpdateAnalyticsConfiguration(preLoginData);
            UpdateInfraConfigurationData(preLoginData);
            UpdateFPSMonitoringConfiguration(preLoginData);
            UpdateBuildingAssetBundleConfiguration(preLoginData);
            UpdateLayoutAssetBundleConfiguration(preLoginData);
            UpdateLandmarkAssetBundleConfiguration(preLoginData);
            UpdateThemeAssetBundleConfiguration(preLoginData);
            UpdateRootBuildingCacheConfiguration(preLoginData);
            UpdateVideoRewardConfigurationData(preLoginData);
            UpdateFacebookConfiguration(preLoginData);
            UpdateServerConfiguration(preLoginData);
            UpdateCommunityLinks(preLoginData);
            UpdateTwitterSettings(preLoginData);
            UpdateCustomFlags(preLoginData);
            
            // The logging service is reinitialized only when an IInfraLoggingService binding
            // exists; otherwise GetInstance is never called.
            if (injectionBinder.GetBinding<IInfraLoggingService>() != null) {
                ReInitializeInfraLoggingService();
            }
        }
        
        /// <summary>
        /// The Open Graph flag and the location permission flag are always overwritten, while the
        /// invite id replaces the current one only when the data holds a non-empty string.
        /// </summary>
        private void UpdateFacebookConfiguration(PreLoginData preLoginData) {
            var facebookConfiguration = ConfigurationManager.GetConfiguration<BKFacebookConfiguration>();
            
            facebookConfiguration.IsOpenGraphEnabled = preLoginData.UseFacebookOpenGraph;

            if (!preLoginData.FacebookOpenGraphInviteId.IsNullOrEmpty()) {
                facebookConfiguration.FacebookOpenGraphInviteId = preLoginData.FacebookOpenGraphInviteId;
            }

            facebookConfiguration.FacebookLocationPermission = preLoginData.FacebookLocationPermission;
            // A true location flag adds user_location to FacebookConsts as an optional extra
            // permission.
            if (facebookConfiguration.FacebookLocationPermission) {
                FacebookConsts.AddAdditionalPermission(FacebookPermissionName.user_location, FacebookPermissionPriority.Optional);
            }

            FacebookUserFriendsPermissionState facebookUserFriendsPermission = preLoginData.FacebookUserFriendsPermission;

            // The friends state is reused as a permission priority through its integer value. None
            // adds nothing, and a value whose integer is not defined in FacebookPermissionPriority
            // is ignored rather than cast into an undefined priority.
            if (facebookUserFriendsPermission != FacebookUserFriendsPermissionState.None &&
                Enum.IsDefined(typeof(FacebookPermissionPriority), (int)facebookUserFriendsPermission)) {
                FacebookConsts.AddAdditionalPermission(FacebookPermissionName.user_friends, (FacebookPermissionPriority)facebookUserFriendsPermission);
            }
        }

        /// <summary>
        /// Timeout and retry count are copied unconditionally, so whatever PreLoginData holds after
        /// parsing replaces the server configuration, even when the file omitted these fields.
        /// </summary>
        private void UpdateServerConfiguration(PreLoginData preLoginData) {
            var bkServerConfiguration = ConfigurationManager.GetConfiguration<BKServerConfiguration>();
            bkServerConfiguration.RequestTimeoutSecs = preLoginData.RequestTimeOutSecs;
            bkServerConfiguration.RequestMaxRetries = preLoginData.RequestMaxRetries;
        }

        /// <summary>
        /// All three reward video settings are copied unconditionally from the parsed data.
        /// </summary>
        private void UpdateVideoRewardConfigurationData(PreLoginData preLoginData) {
            var rewardVideoConfiguration = ConfigurationManager.GetConfiguration<VideoReward.BKVideoRewardConfiguration>();
            rewardVideoConfiguration.Enabled = preLoginData.RewardVideoEnabled;
            rewardVideoConfiguration.ExtraNudgeRollThreshold = preLoginData.RewardVideoLowEnergyThreshold;
            rewardVideoConfiguration.SupersonicVideoRewardTimeout = preLoginData.RewardVideoSupersonicRewardTimeout;
        }

        private void UpdateTwitterSettings(PreLoginData preLoginData) {
            var twitterConfiguration = ConfigurationManager.GetConfiguration<TwitterConfiguration>();

            // Only a null field keeps the existing tweet text; an empty string still overrides it,
            // unlike the community links, which skip empty strings. Each applied override first
            // marks the configuration as overwritten.
            if (preLoginData.TwitterShareText != null) {
                twitterConfiguration.MarkAsOverwritten();
                twitterConfiguration.TweetText = preLoginData.TwitterShareText;
            }

            if (preLoginData.TwitterShareURL != null) {
                twitterConfiguration.MarkAsOverwritten();
                twitterConfiguration.TweetURL = preLoginData.TwitterShareURL;
            }
        }

        #region Process FeatureFlags

        private void UpdateFeatureFlags(PreLoginData preLoginData) {
            UpdateAnalyticsFeatureFlags(preLoginData);
        }

        /// <summary>
        /// Sets the preloading analytics flag and reinitializes anonymous tracking right away; this
        /// runs first in ProcessPreLoginData, ahead of the analytics events sent when the command
        /// finishes.
        /// </summary>
        private void UpdateAnalyticsFeatureFlags(PreLoginData preLoginData) {
            FeatureFlagsModel.PreloadingAnalytics = preLoginData.PreloadingAnalyticsEnabled;
            BKAnalyticsManager.ReinitializeAnonymousTracking();
        }

        #endregion

        /// <summary>
        /// Each field replaces the configuration only when the parsed value is non-null; the two
        /// mapping collections are copied into new lists rather than having the PreLoginData
        /// instances stored.
        /// </summary>
        private void UpdateBuildingAssetBundleConfiguration(PreLoginData preLoginData) {
            var buildingLoaderAssetBundleConfiguration = ConfigurationManager.GetConfiguration<BuildingLoaderAssetBundleConfiguration>();

            if (preLoginData.RegularBuildingAssetBundleMappings != null) {
                buildingLoaderAssetBundleConfiguration.RegularBuildingAssetBundleMappings = new List<RegularBuildingRecord>(preLoginData.RegularBuildingAssetBundleMappings);
            }
            if (preLoginData.DependencyBuildingAssetBundle != null) {
                buildingLoaderAssetBundleConfiguration.DependencyBuildingAssetBundleMappings = new List<DependencyBuildingRecord>(preLoginData.DependencyBuildingAssetBundle);
            }
            if (preLoginData.AssetBundleBaseUrl != null) {
                buildingLoaderAssetBundleConfiguration.AssetBundleBaseUrl = preLoginData.AssetBundleBaseUrl;
            }
            if (preLoginData.RegularBuildingsFolderName != null) {
                buildingLoaderAssetBundleConfiguration.RegularBuildingsFolderName = preLoginData.RegularBuildingsFolderName;    
            }
            if (preLoginData.DependencyBuildingsFolderName != null) {
                buildingLoaderAssetBundleConfiguration.DependencyBuildingsFolderName = preLoginData.DependencyBuildingsFolderName;
            }
        }

        private void UpdateLayoutAssetBundleConfiguration(PreLoginData preloginData)
        {
           var layoutBundleSettingsConfiguration = ConfigurationManager.GetConfiguration<LayoutSettingsConfiguration>();
           // A null or empty LayoutBundles keeps the existing RemoteLayouts; otherwise the whole
           // array is replaced, with each parsed entry wrapped by the LayoutBundleData
           // constructor. Example: 3 parsed bundles produce a new 3-element RemoteLayouts.
           if (preloginData.LayoutBundles != null && preloginData.LayoutBundles.Length > 0)
           {
               // transform the temp one into real layout file. 
               layoutBundleSettingsConfiguration.RemoteLayouts = new LayoutBundleData[preloginData.LayoutBundles.Length];
               for (int i = 0; i < preloginData.LayoutBundles.Length; i++)
               {
                   layoutBundleSettingsConfiguration.RemoteLayouts[i] = new LayoutBundleData(preloginData.LayoutBundles[i]);
               } 
           }
        }

        private void UpdateLandmarkAssetBundleConfiguration(PreLoginData preloginData)
        {
            var landmarks = ConfigurationManager.GetConfiguration<LandmarkSettingsConfiguration>();
            // Same rule as for layouts: only a non-empty LandmarkBundles array replaces
            // RemoteLandmarks.
            if (preloginData.LandmarkBundles != null && preloginData.LandmarkBundles.Length > 0)
            {
                // transform the temp one into real landmark data. 
                landmarks.RemoteLandmarks = new LandmarkBundleData[preloginData.LandmarkBundles.Length];
                for (int i = 0; i < preloginData.LandmarkBundles.Length; i++)
                {
                    landmarks.RemoteLandmarks[i] = new LandmarkBundleData(preloginData.LandmarkBundles[i]);
                }
            }

            // A common version of 0 or less is treated as absent and leaves the configured version
            // unchanged.
            if (preloginData.LandmarkCommonVersion > 0)
            {
                landmarks.CommonVersion = preloginData.LandmarkCommonVersion;
            }
        }

        private void UpdateThemeAssetBundleConfiguration(PreLoginData preloginData)
        {
            var themeLandmarkConfiguration = ConfigurationManager.GetConfiguration<ThemeSettingsConfiguration>();
            // Only a non-empty ThemeBundles array replaces RemoteThemes; null or empty keeps the
            // existing themes.
            if (preloginData.ThemeBundles != null && preloginData.ThemeBundles.Length > 0)
            {
               themeLandmarkConfiguration.RemoteThemes = new ThemeBundleData[preloginData.ThemeBundles.Length];
                for (int i = 0; i < preloginData.ThemeBundles.Length; i++)
                {
                    themeLandmarkConfiguration.RemoteThemes[i] = new ThemeBundleData(preloginData.ThemeBundles[i]);
                }
            }
        }

        /// <summary>
        /// Both cache settings are copied unconditionally.
        /// </summary>
        private void UpdateRootBuildingCacheConfiguration(PreLoginData preLoginData) {
            var rootBuildingCacheConfiguration = ConfigurationManager.GetConfiguration<RootBuildingCacheConfiguration>();
            rootBuildingCacheConfiguration.RootBuildingCacheEnabled = preLoginData.RootBuildingCacheEnabled;
            rootBuildingCacheConfiguration.MaxRootBuildingCacheSize = preLoginData.RootBuildingCacheMaxSize;
        }

        /// <summary>
        /// Error report settings are always overwritten by the parsed values.
        /// </summary>
        private void UpdateAnalyticsConfiguration(PreLoginData preLoginData) {
            var analyticsConfiguration = ConfigurationManager.GetConfiguration<BKAnalyticsConfiguration>();
            analyticsConfiguration.DisableErrorReports = preLoginData.AnalyticsDisableErrorReports;
            analyticsConfiguration.ExcludedErrorCodes = preLoginData.AnalyticsExcludedErrorCodes;
        }

        private void UpdateFPSMonitoringConfiguration(PreLoginData preLoginData) {
            var fpsMonitorConfiguration = ConfigurationManager.GetConfiguration<FPSMonitorConfiguration>();

            // Disable FPS alerts if requested.
            if (preLoginData.DisableFPSAlerts) {
                // This can only switch alerts off; a false flag leaves Enabled as it was rather
                // than turning it on.
                fpsMonitorConfiguration.Enabled = false;
            }

            // The threshold is applied whether or not alerts were disabled.
            fpsMonitorConfiguration.FPSAlertThreshold = preLoginData.LowFPSAlertThreshold;
        }

        private void UpdateCommunityLinks(PreLoginData preLoginData)
        {
            var settings = ConfigurationManager.GetConfiguration<SettingsPanelConfiguration>();

            // Each community link replaces the configured one only when the parsed value is
            // non-empty.
            if (!preLoginData.FacebookCommunityLink.IsNullOrEmpty())
            {
                settings.FacebookCommunityLink = preLoginData.FacebookCommunityLink;
            }
            if (!preLoginData.InstagramCommunityLink.IsNullOrEmpty())
            {
                settings.InstagramCommunityLink = preLoginData.InstagramCommunityLink;
            }

            if (!preLoginData.TwitterCommunityLink.IsNullOrEmpty())
            {
                settings.TwitterCommunityLink = preLoginData.TwitterCommunityLink;
            }
        }

        private void UpdateCustomFlags(PreLoginData preLoginData)
        {
            var featureFlagConfiguration = ConfigurationManager.GetConfiguration<FeatureFlagsConfiguration>();

            // InitialLookAhead, WaitForInitialBuildings and SkipSmartPreload are later read from
            // FeatureFlagsModel by other startup commands, which is why the model is refreshed
            // from this configuration right after these writes.
            featureFlagConfiguration.InitialLookAhead = preLoginData.InitialLookAhead;
            featureFlagConfiguration.WaitForInitialBuildings = preLoginData.WaitForInitialBuildings;
            featureFlagConfiguration.SkipSmartPreload = preLoginData.SkipSmartPreload;
            featureFlagConfiguration.FacebookLoginRetriesBeforeUsingCached = preLoginData.FacebookLoginRetriesBeforeUsingCached;
            FeatureFlagsModel.UpdateFromConfiguration(); //Ensures the active value of such flags will match the expected flag.
        }

        private void UpdateLoadingTips(PreLoginData preLoginData)
        {
            List<LoadingTipItem> tips = new List<LoadingTipItem>();
            // The loop needs LoadingTips to be non-null; each string becomes one LoadingTipItem,
            // and the list is dispatched even when it is empty.
            foreach (string tip in preLoginData.LoadingTips)
            {
                LoadingTipItem loadingTip = new LoadingTipItem(tip);
                tips.Add(loadingTip);
            }
            LoadLoadingTipsSignal.Dispatch(tips);
        }

        /// <summary>
        /// All five logging settings are copied unconditionally; ReInitializeInfraLoggingService
        /// reads this same configuration at the end of ProcessPreLoginData.
        /// </summary>
        private void UpdateInfraConfigurationData(PreLoginData preLoginData) {
            var infraLoggingConfiguration = ConfigurationManager.GetConfiguration<InfraLoggingConfiguration>();

            infraLoggingConfiguration.GameId = preLoginData.GameId;
            infraLoggingConfiguration.Url = preLoginData.Url;
            infraLoggingConfiguration.MinLoggingLevel = preLoginData.MinLoggingLevel;
            infraLoggingConfiguration.MaxLogMessageLength = preLoginData.MaxLogMessageLength;
            infraLoggingConfiguration.IgnoredPhrases = preLoginData.IgnoredPhrases;
        }

        /// <summary>
        /// Runs Initialize again on the bound logging service, with the updated logging
        /// configuration and the build configuration.
        /// </summary>
        private void ReInitializeInfraLoggingService() {
            var loggingConfig = ConfigurationManager.GetConfiguration<InfraLoggingConfiguration>();
            var buildConfiguration = ConfigurationManager.GetConfiguration<BuildConfiguration>();
            var infraLogger = injectionBinder.GetInstance<IInfraLoggingService>();
            infraLogger.Initialize(loggingConfig, buildConfiguration);
        }

        #endregion

        private void ReportToPreloadingAnalytics(bool didSucceed, int responseCode = 0, Exception failureException = null)
        {
            // Previously cached events are reported before this event is sent.
            ReportCachedAnalyticsEvents();
            BKAnalyticsEventPreloginDataReceived analyticsEvent = new BKAnalyticsEventPreloginDataReceived
            {
                IsReceived = didSucceed
            };
            // On failure the event gets the PreloginDataFailed type, the exception and the code,
            // which is 0 for a network failure and 200 for a forced one.
            if (!didSucceed)
            {
                PopulateErrorProperties(analyticsEvent, ClientReportableEventType.PreloginDataFailed, failureException, responseCode);
            }
            ReportPreloadingAnalyticsEvent(analyticsEvent);
        }
    }
}
