/*
 * Inventory element that greys out models through the avatar theme strategy. It overrides the
 * strategy property but returns the same instance its base returns.
 */
namespace BoardKings.GUI.InventoryPanel
{
    using BoardKings.Utils.ThemeStrategies;
    using BoardKings.Themes.Data;

    public class InventoryGatchaView : InventoryMaterialAvailabilityElement
    {
        protected override IThemeStrategy<AvatarSkinAssets> ThemeStrategy
        {
            get
            {
                return AvatarThemeStrategy.Instance;
            }
        }
    }//class InventoryGatchaView
}//namespace BoardKings.GUI.InventoryPanel
