/*
 * Builds the store page URL for the running platform: on iOS the App Store link with the
 * configured AppleId, and on every other platform the Google Play link with the configured
 * BundleId, both read from BuildConfiguration through the injected manager.
 */
using MideRel.Configuration.BuiltIn;
using MideRel.Configuration.Interfaces;
using MideRel.Utils;

namespace BoardKings.Utils
{
    public class StoreUrlUtility : IStoreUrlUtility
    {
        [Inject]
        public IConfigurationManager ConfigurationManager { get; private set; }

        private const string GOOGLE_PLAY_URL_FORMAT = "https://play.google.com/store/apps/details?id={0}";
        private const string APP_STORE_URL_FORMAT = "https://itunes.apple.com/app/id{0}";

        public string GetPlatformStoreUrl()
        {
            return TargetPlatformHelper.CurrentDeploymentPlatform == TargetPlatformType.iOS
                ? string.Format(APP_STORE_URL_FORMAT, ConfigurationManager.GetConfiguration<BuildConfiguration>().AppleId)
                : string.Format(GOOGLE_PLAY_URL_FORMAT, ConfigurationManager.GetConfiguration<BuildConfiguration>().BundleId);
        }
    }
}
