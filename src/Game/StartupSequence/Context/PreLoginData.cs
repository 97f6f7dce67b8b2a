/*
 * Carries startup settings as a serializable bag: each private snake_case field marked with
 * UnityEngine.SerializeField backs exactly one public pass-through property, with no validation,
 * so Unity serialization keys on the field names. Newtonsoft with default settings uses public
 * property names, and sees snake_case names only for the two properties given JsonProperty.
 * InitializePreconfiguredValues overwrites a subset of properties from configuration objects and
 * the feature flags model; the rest, such as the infrastructure url, game id, logging limits,
 * bundle mappings, community links and loading tips, stay as deserialized or at their defaults.
 */
using BoardKings.Game.FeatureFlags;
using BoardKings.External.Facebook;
using BoardKings.LoginSettings;
using BoardKings.Building.BuildingLoader.AssetBundles;
using BoardKings.Utils.Monitoring;
using BoardKings.VideoReward;
using BoardKings.Building.BuildingLoader.ProxyCached;
using BoardKings.Landmarks.Data;
using MideRel.Configuration.Interfaces;
using BoardKings.Themes.ContentData;
using MideRel.InfraClient.Logging;

namespace BoardKings.Game.StartupSequence.Context
{
    /// <summary>
    /// System.Serializable lets Unity's serializer handle instances, including as a nested field of
    /// other serialized objects.
    /// </summary>
    [System.Serializable]
    public class PreLoginData
    {
        /// <summary>
        /// Pass-through over infra_url; InitializePreconfiguredValues does not set it.
        /// </summary>
        public string Url
        {
            get { return infra_url; }
            set { infra_url = value; }
        }

        public string GameId
        {
            get { return game_id; }
            set { game_id = value; }
        }

        /// <summary>
        /// MinLoggingLevel and MaxLogMessageLength pass through unchanged; no range is enforced, so
        /// zero or negative values are stored as given.
        /// </summary>
        public LoggingLevelType MinLoggingLevel
        {
            get { return min_logging_level; }
            set { min_logging_level = value; }
        }

        public int MaxLogMessageLength
        {
            get { return max_log_message_length; }
            set { max_log_message_length = value; }
        }

        /// <summary>
        /// Arrays are returned and stored by reference: the getter hands out this object's own
        /// array, so changes made through it alter this instance, and the value may be null.
        /// </summary>
        public string[] IgnoredPhrases
        {
            get { return ignored_phrases; }
            set { ignored_phrases = value; }
        }

        /// <summary>
        /// AnalyticsDisableErrorReports, the excluded error codes and DisableFPSAlerts are only
        /// pass-throughs; the initializer fills none of them.
        /// </summary>
        public bool AnalyticsDisableErrorReports
        {
            get { return analytics_disable_error_reports; }
            set { analytics_disable_error_reports = value; }
        }

        public int[] AnalyticsExcludedErrorCodes
        {
            get { return analytics_excluded_error_codes; }
            set { analytics_excluded_error_codes = value; }
        }

        public bool DisableFPSAlerts
        {
            get { return disable_fps_alerts; }
            set { disable_fps_alerts = value; }
        }

        /// <summary>
        /// Overwritten from FPSMonitorConfiguration.FPSAlertThreshold by
        /// InitializePreconfiguredValues.
        /// </summary>
        public int LowFPSAlertThreshold
        {
            get { return low_fps_alert_threshold; }
            set { low_fps_alert_threshold = value; }
        }

        /// <summary>
        /// The property name differs from its field regular_building_asset_bundles, so Unity data
        /// uses the field name while Newtonsoft uses RegularBuildingAssetBundleMappings.
        /// </summary>
        public RegularBuildingRecord[] RegularBuildingAssetBundleMappings
        {
            get { return regular_building_asset_bundles; }
            set { regular_building_asset_bundles = value; }
        }

        /// <summary>
        /// Singular property name over the plural field dependency_building_asset_bundles; the two
        /// serializers therefore see different keys.
        /// </summary>
        public DependencyBuildingRecord[] DependencyBuildingAssetBundle
        {
            get { return dependency_building_asset_bundles; }
            set { dependency_building_asset_bundles = value; }
        }

        public LayoutRawBundleData[] LayoutBundles
        {
            get { return layout_bundles; }
            set { layout_bundles = value; }
        }

        public LandmarkRawBundleData[] LandmarkBundles
        {
            get { return landmark_bundles; }
            set { landmark_bundles = value; }
        }

        public ThemeRawBundleData[] ThemeBundles
        {
            get { return theme_bundles; }
            set { theme_bundles = value; }
        }

        /// <summary>
        /// Plain int pass-through; nothing here checks it against the bundle arrays.
        /// </summary>
        public int LandmarkCommonVersion
        {
            get { return landmark_common_version; }
            set { landmark_common_version = value; }
        }

        /// <summary>
        /// The asset bundle base url and folder names are stored as given; nothing here joins them
        /// into paths.
        /// </summary>
        public string AssetBundleBaseUrl
        {
            get { return asset_bundles_base_url; }
            set { asset_bundles_base_url = value; }
        }

        public string RegularBuildingsFolderName
        {
            get { return regular_buildings_asset_bundle_folder; }
            set { regular_buildings_asset_bundle_folder = value; }
        }

        public string DependencyBuildingsFolderName
        {
            get { return dependency_buildings_asset_bundle_folder; }
            set { dependency_buildings_asset_bundle_folder = value; }
        }

        /// <summary>
        /// Copied from BuildingLoaderAssetBundleConfiguration.EnableLoadingFromAssetBundles during
        /// initialization.
        /// </summary>
        public bool BuildingAssetBundleFeatureEnabled
        {
            get { return asset_bundles_feature_enabled; }
            set { asset_bundles_feature_enabled = value; }
        }

        /// <summary>
        /// Size and enabled flag both come from RootBuildingCacheConfiguration; the size is not
        /// clamped.
        /// </summary>
        public int RootBuildingCacheMaxSize
        {
            get { return root_building_cache_max_size; }
            set { root_building_cache_max_size = value; }
        }

        public bool RootBuildingCacheEnabled
        {
            get { return root_building_cache_enabled; }
            set { root_building_cache_enabled = value; }
        }

        public string[] LoadingTips
        {
            get { return loading_tips; }
            set { loading_tips = value; }
        }

        /// <summary>
        /// Backed by feature_flag_preloading_analytics and filled from
        /// IFeatureFlagsModel.PreloadingAnalytics rather than from a configuration object.
        /// </summary>
        public bool PreloadingAnalyticsEnabled
        {
            get { return feature_flag_preloading_analytics; }
            set { feature_flag_preloading_analytics = value; }
        }

        /// <summary>
        /// JdpAnalytics and MixpanelAnalytics are pass-throughs the initializer leaves untouched.
        /// </summary>
        public bool JdpAnalytics
        {
            get { return jdp_analytics; }
            set { jdp_analytics = value; }
        }

        public bool MixpanelAnalytics
        {
            get { return mixpanel_analytics; }
            set { mixpanel_analytics = value; }
        }

        public bool RewardVideoEnabled
        {
            get { return reward_video_enabled; }
            set { reward_video_enabled = value; }
        }

        /// <summary>
        /// Filled from BKVideoRewardConfiguration.ExtraNudgeRollThreshold, a differently named
        /// source value.
        /// </summary>
        public int RewardVideoLowEnergyThreshold
        {
            get { return reward_video_low_energy_threshold; }
            set { reward_video_low_energy_threshold = value; }
        }

        /// <summary>
        /// The only float here; taken from SupersonicVideoRewardTimeout, in whatever unit that
        /// configuration uses.
        /// </summary>
        public float RewardVideoSupersonicRewardTimeout
        {
            get { return reward_video_supersonic_reward_timeout; }
            set { reward_video_supersonic_reward_timeout = value; }
        }

        /// <summary>
        /// Taken from BKFacebookConfiguration.IsOpenGraphEnabled; the invite id below is not
        /// initialized here.
        /// </summary>
        public bool UseFacebookOpenGraph
        {
            get { return use_facebook_open_graph; }
            set { use_facebook_open_graph = value; }
        }

        public string FacebookOpenGraphInviteId
        {
            get { return facebook_open_graph_invite_id; }
            set { facebook_open_graph_invite_id = value; }
        }

        /// <summary>
        /// Community links and share texts are plain strings that this class never reads from
        /// configuration.
        /// </summary>
        public string FacebookCommunityLink
        {
            get { return facebook_community_link; }
            set { facebook_community_link = value; }
        }

        public string InstagramCommunityLink
        {
            get { return instagram_community_link; }
            set { instagram_community_link = value; }
        }

        public string TwitterCommunityLink
        {
            get { return twitter_community_link; }
            set { twitter_community_link = value; }
        }

        /// <summary>
        /// Backed by use_facebook_location and copied from
        /// BKFacebookConfiguration.FacebookLocationPermission.
        /// </summary>
        public bool FacebookLocationPermission
        {
            get { return use_facebook_location; }
            set { use_facebook_location = value; }
        }

        public string TwitterShareText
        {
            get { return twitter_share_text; }
            set { twitter_share_text = value; }
        }

        public string TwitterShareURL
        {
            get { return twitter_share_url; }
            set { twitter_share_url = value; }
        }

        /// <summary>
        /// The JsonProperty name equals the field name, so Newtonsoft and Unity data agree on this
        /// key.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("wait_for_initial_buildings")]
        public bool WaitForInitialBuildings
        {
            get { return wait_for_initial_buildings; }
            set { wait_for_initial_buildings = value; }
        }
        
        /// <summary>
        /// Same key alignment as above for skip_smart_preload; filled from
        /// FeatureFlagsConfiguration.SkipSmartPreload.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("skip_smart_preload")]
        public bool SkipSmartPreload
        {
            get { return skip_smart_preload; }
            set { skip_smart_preload = value; }
        }

        /// <summary>
        /// InitialLookAhead and the two flags above all come from FeatureFlagsConfiguration during
        /// initialization.
        /// </summary>
        public int InitialLookAhead
        {
            get { return initial_look_ahead; }
            set { initial_look_ahead = value; }
        }

        /// <summary>
        /// Request timeout and max retries mirror BKServerConfiguration; the timeout is whole
        /// seconds held as an int.
        /// </summary>
        public int RequestTimeOutSecs
        {
            get { return request_timeout_secs; }
            set { request_timeout_secs = value; }
        }

        public int RequestMaxRetries
        {
            get { return request_max_retries; }
            set { request_max_retries = value; }
        }

        /// <summary>
        /// Copied from FeatureFlagsConfiguration, as is the friends-permission state below.
        /// </summary>
        public int FacebookLoginRetriesBeforeUsingCached
        {
            get { return facebook_retries_before_using_cached_data; }
            set { facebook_retries_before_using_cached_data = value; }
        }

        public FacebookUserFriendsPermissionState FacebookUserFriendsPermission
        {
            get { return facebook_user_friends_permission; }
            set { facebook_user_friends_permission = value; }
        }

        /// <summary>
        /// Private backing fields; UnityEngine.SerializeField makes Unity serialize them despite
        /// being private, and their snake_case names are the keys in Unity data.
        /// </summary>
        [UnityEngine.SerializeField] private string infra_url;
        [UnityEngine.SerializeField] private string game_id;
        [UnityEngine.SerializeField] private LoggingLevelType min_logging_level;
        [UnityEngine.SerializeField] private int max_log_message_length;
        [UnityEngine.SerializeField] private string[] ignored_phrases;
        [UnityEngine.SerializeField] private bool analytics_disable_error_reports;
        [UnityEngine.SerializeField] private int[] analytics_excluded_error_codes;
        [UnityEngine.SerializeField] private bool disable_fps_alerts;
        [UnityEngine.SerializeField] private int low_fps_alert_threshold;
        [UnityEngine.SerializeField] private RegularBuildingRecord[] regular_building_asset_bundles;
        [UnityEngine.SerializeField] private DependencyBuildingRecord[] dependency_building_asset_bundles;
        [UnityEngine.SerializeField] private LayoutRawBundleData[] layout_bundles;
        [UnityEngine.SerializeField] private LandmarkRawBundleData[] landmark_bundles;
        [UnityEngine.SerializeField] private ThemeRawBundleData[] theme_bundles;
        [UnityEngine.SerializeField] private int landmark_common_version;
        [UnityEngine.SerializeField] private string asset_bundles_base_url;
        [UnityEngine.SerializeField] private string regular_buildings_asset_bundle_folder;
        [UnityEngine.SerializeField] private string dependency_buildings_asset_bundle_folder;
        [UnityEngine.SerializeField] private bool asset_bundles_feature_enabled;
        [UnityEngine.SerializeField] private int root_building_cache_max_size;
        [UnityEngine.SerializeField] private bool root_building_cache_enabled;
        [UnityEngine.SerializeField] private string[] loading_tips;
        [UnityEngine.SerializeField] private bool feature_flag_preloading_analytics;
        [UnityEngine.SerializeField] private bool jdp_analytics;
        [UnityEngine.SerializeField] private bool mixpanel_analytics;
        [UnityEngine.SerializeField] private bool reward_video_enabled;
        [UnityEngine.SerializeField] private int reward_video_low_energy_threshold;
        [UnityEngine.SerializeField] private float reward_video_supersonic_reward_timeout;
        [UnityEngine.SerializeField] private bool use_facebook_open_graph;
        [UnityEngine.SerializeField] private string facebook_open_graph_invite_id;
        [UnityEngine.SerializeField] private string facebook_community_link;
        [UnityEngine.SerializeField] private string instagram_community_link;
        [UnityEngine.SerializeField] private string twitter_community_link;
        [UnityEngine.SerializeField] private bool use_facebook_location;
        [UnityEngine.SerializeField] private string twitter_share_text;
        [UnityEngine.SerializeField] private string twitter_share_url;
        [UnityEngine.SerializeField] private bool wait_for_initial_buildings;
        [UnityEngine.SerializeField] private bool skip_smart_preload;
        [UnityEngine.SerializeField] private int initial_look_ahead;
        [UnityEngine.SerializeField] private int request_timeout_secs;
        [UnityEngine.SerializeField] private int request_max_retries;
        [UnityEngine.SerializeField] private int facebook_retries_before_using_cached_data;
        [UnityEngine.SerializeField] private FacebookUserFriendsPermissionState facebook_user_friends_permission;

        /// <summary>
        /// Overwrites 17 properties from seven configuration types and one feature flags model
        /// value. Each value is copied once, so later changes in those sources are not seen until
        /// this is called again.
        /// </summary>
        public void InitializePreconfiguredValues(IConfigurationManager configurationManager, IFeatureFlagsModel featureFlagsModel, BoardKings.External.Facebook.IBKFacebookService BKFacebookService)
        {
            // Only the threshold is derived; DisableFPSAlerts keeps whatever value it already had.
            var fpsMonitorConfiguration = configurationManager.GetConfiguration<FPSMonitorConfiguration>();
            LowFPSAlertThreshold = fpsMonitorConfiguration.FPSAlertThreshold;

            var assetBundleConfiguration = configurationManager.GetConfiguration<BuildingLoaderAssetBundleConfiguration>();
            BuildingAssetBundleFeatureEnabled = assetBundleConfiguration.EnableLoadingFromAssetBundles;

            var rootBuildingCacheConfiguration = configurationManager.GetConfiguration<RootBuildingCacheConfiguration>();
            RootBuildingCacheMaxSize = rootBuildingCacheConfiguration.MaxRootBuildingCacheSize;
            RootBuildingCacheEnabled = rootBuildingCacheConfiguration.RootBuildingCacheEnabled;

            // The one value here read from the feature flags model instead of a configuration
            // object.
            PreloadingAnalyticsEnabled = featureFlagsModel.PreloadingAnalytics;

            // One fetch supplies all three video reward values.
            var rewardVideoConfiguration = configurationManager.GetConfiguration<BKVideoRewardConfiguration>();
            RewardVideoEnabled = rewardVideoConfiguration.Enabled;
            RewardVideoLowEnergyThreshold = rewardVideoConfiguration.ExtraNudgeRollThreshold;
            RewardVideoSupersonicRewardTimeout = rewardVideoConfiguration.SupersonicVideoRewardTimeout;

            var facebookConfiguration = configurationManager.GetConfiguration<BKFacebookConfiguration>();
            UseFacebookOpenGraph = facebookConfiguration.IsOpenGraphEnabled;
            FacebookLocationPermission = facebookConfiguration.FacebookLocationPermission;

            // FeatureFlagsConfiguration is a separate source from the featureFlagsModel parameter
            // used above.
            var featureFlagsConfiguration = configurationManager.GetConfiguration<FeatureFlags.FeatureFlagsConfiguration>();
            InitialLookAhead = featureFlagsConfiguration.InitialLookAhead;
            WaitForInitialBuildings = featureFlagsConfiguration.WaitForInitialBuildings;
            SkipSmartPreload = featureFlagsConfiguration.SkipSmartPreload;
            FacebookLoginRetriesBeforeUsingCached = featureFlagsConfiguration.FacebookLoginRetriesBeforeUsingCached;
            FacebookUserFriendsPermission = featureFlagsConfiguration.FacebookUserFriendsPermission;

            // Server request settings; the same BKServerConfiguration type also supplies
            // LoginThirdPartyId to StartSocialLoginCommand.
            var serverConfiguration = configurationManager.GetConfiguration<Communication.Server.BKServerConfiguration>();
            RequestTimeOutSecs = serverConfiguration.RequestTimeoutSecs;
            RequestMaxRetries = serverConfiguration.RequestMaxRetries;
        }
    }
}
