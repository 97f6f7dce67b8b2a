/*
 * Raw feature flag values delivered by the configuration system, which FeatureFlagsModel copies
 * into its own settable properties. The friends permission state is the only value here that the
 * model does not copy.
 */
using MideRel.Configuration.Interfaces;

namespace BoardKings.Game.FeatureFlags
{
    public class FeatureFlagsConfiguration : IConfigurable
    {
        public bool NoAdmin { get; set; }
        public bool PreloadingAnalytics { get; set; }
        public bool MaxCamera { get; set; }
        public bool CheckConnectivityWithPing { get; set; }
        public int InitialLookAhead { get; set; }
        public bool WaitForInitialBuildings { get; set; }
        public bool SkipSmartPreload { get; set; }
        public int FacebookLoginRetriesBeforeUsingCached { get; set; }
        public FacebookUserFriendsPermissionState FacebookUserFriendsPermission { get; set; }
    }
}
