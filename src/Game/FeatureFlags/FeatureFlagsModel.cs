/*
 * Holds the live feature flags. After injection, Initialize copies the FeatureFlagsConfiguration
 * values in through UpdateFromConfiguration, which can be called again to refresh them. The
 * properties are publicly settable, so a value changed at runtime lasts only until the next
 * refresh overwrites it.
 */
using MideRel.Configuration.Interfaces;

namespace BoardKings.Game.FeatureFlags
{
    public class FeatureFlagsModel : IFeatureFlagsModel
    {
        [Inject] public IConfigurationManager ConfigurationManager { get; private set; }

        public bool NoAdmin { get; set; }
        public bool PreloadingAnalytics { get; set; }
        public bool MaxCamera { get; set; }
        public bool CheckConnectivityWithPing { get; set; }
        public int InitialLookAhead { get; set; }
        public bool WaitForInitialBuildings { get; set; }
        public bool SkipSmartPreload { get; set; }

        /// <summary>
        /// This flag is not read from configuration, and every refresh resets it to true.
        /// </summary>
        public bool IsAbleToClickOnBuildingToShowLandmarks { get; set; }

        public int FacebookLoginRetriesBeforeUsingCached { get; set; }

        [PostConstruct]
        public void Initialize()
        {
            UpdateFromConfiguration();
        }

        public void UpdateFromConfiguration()
        {
            // The configuration is fetched on each call rather than cached, so a refresh uses
            // whatever the manager returns at that time.
            FeatureFlagsConfiguration configuration = ConfigurationManager.GetConfiguration<FeatureFlagsConfiguration>();
            
            NoAdmin = configuration.NoAdmin;
            PreloadingAnalytics = configuration.PreloadingAnalytics;
            MaxCamera = configuration.MaxCamera;
            CheckConnectivityWithPing = configuration.CheckConnectivityWithPing;
            InitialLookAhead = configuration.InitialLookAhead;
            WaitForInitialBuildings = configuration.WaitForInitialBuildings;
            SkipSmartPreload = configuration.SkipSmartPreload;
            FacebookLoginRetriesBeforeUsingCached = configuration.FacebookLoginRetriesBeforeUsingCached;
            IsAbleToClickOnBuildingToShowLandmarks = true;
        }
    }
}
