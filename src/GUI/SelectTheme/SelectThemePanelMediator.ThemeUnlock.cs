using BoardKings.Themes;

namespace BoardKings.GUI.SelectTheme
{
    public partial class SelectThemePanelMediator
    {
        /// <summary>
        /// An unlock sent to the server equips the theme there and answers with the skin now
        /// selected (null when none, or for a client-only unlock); the board is switched to it
        /// without a second request.
        /// </summary>
        private void OnThemeUnlocked(int? newSelectedThemeId)
        {
            if (!newSelectedThemeId.HasValue)
            {
                return;
            }

            InventoryModel.ChangeAppearenceNoServer(CreateChangeApperanceData(newSelectedThemeId.Value),
                ChangeAppearanceSourceType.ThemeUnlock);
        }
    }
}
