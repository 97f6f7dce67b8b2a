/*
 * Bundles the models and tutorial login settings that baked steps receive in their pre- and
 * post-processing hooks.
 */
using BoardKings.Game.FeatureFlags;
using BoardKings.LoginSettings;
using BoardKings.Shop;

namespace BoardKings.Tutorial.Server
{
    public class TutorialServerContext
    {
        public ITutorialModel TutorialModel;
        public IFeatureFlagsModel FeatureFlagsModel;
        public IShopModel ShopModel;
        public LoginSettingsData LoginSettings;
    }
}
