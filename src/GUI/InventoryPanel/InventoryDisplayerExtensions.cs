using RSG;

namespace BoardKings.GUI.InventoryPanel
{
    public static class InventoryDisplayerExtensions
    {
        /// <summary>
        /// Opens the inventory on a theme from the theme selection: interactive, with the logo when
        /// the theme is shown as new. This inventory has no collected tab or income view, so those
        /// flags change nothing.
        /// </summary>
        public static IPromise ShowOnTheme(this IInventoryDisplayer displayer, OpenInventorySourceType openInventorySourceType,
            int themeId, bool isOpenToCollectedTab, bool isLastThemeTapped, bool isOpenStyleAsNew, bool isOpenToShowPotentialIncome)
        {
            return displayer.ShowOnTheme(openInventorySourceType, themeId, true, isOpenStyleAsNew);
        }

        /// <summary>
        /// Opens the inventory on a theme for a show the player watches (the vending machine's
        /// complete set): not interactive, with the logo.
        /// </summary>
        public static IPromise ShowOnTheme(this IInventoryDisplayer displayer, OpenInventorySourceType openInventorySourceType, int themeId)
        {
            return displayer.ShowOnTheme(openInventorySourceType, themeId, false, true);
        }
    }
}
