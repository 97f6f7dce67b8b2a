/*
 * Admin controls for the board theme and the next avatar. Each switch click steps to the next id
 * in a fixed theme list and applies it through the inventory as a cheat-engine change, while
 * ThemeChangedSignal keeps the step position in sync with the board's current skin. The avatar id
 * from the view is stored on AdminModel.
 */
using BoardKings.Admin;
using BoardKings.Board;
using BoardKings.Inventory;
using BoardKings.Themes;
using BoardKings.Themes.Signals;
using Newtonsoft.Json.Utilities;
using strange.extensions.mediation.impl;

namespace BoardKings.GUI.AdminPanel
{
    public class ThemeAdminPanelMediator : Mediator
    {
        [Inject]
        public IBoardModel BoardModel { get; private set; }

        [Inject]
        public ThemeChangedSignal ThemeChangedSignal { get; private set; }

        [Inject]
        public ThemeAdminPanelView MediatedAdminPanelView { get; private set; }

        [Inject]
        public IInventoryModel InventoryModel { get; private set; }

        [Inject]
        public IAdminModel AdminModel { get; private set; }

        /// <summary>
        /// Cycle order of theme ids, and switching wraps from the last back to the first.
        /// </summary>
        private static readonly int[] _themes = { 0, 1, 2, 3, 4 };
        private int _themeIndex;

        public override void OnRegister()
        {
            ThemeChangedSignal.AddListener(OnBoardSkinChanged);
            MediatedAdminPanelView.SwitchThemeSignal.AddListener(OnSwitchTheme);
            MediatedAdminPanelView.NextAvatarIdSet.AddListener(OnNextAvatarIdSet);
        }

        private void OnNextAvatarIdSet(int? avatarId)
        {
            AdminModel.NextAvatarId = avatarId;
        }

        private void OnBoardSkinChanged()
        {
            // IndexOf gives -1 for a skin outside the list. The next switch then computes (-1 + 1)
            // % 5 = 0 and applies theme 0.
            _themeIndex = System.Array.IndexOf(_themes, BoardModel.Skin);
        }

        private void OnSwitchTheme()
        {
            // Starting from index 0, the first switch applies theme 1, and from index 4 it wraps
            // to 0.
            _themeIndex = (_themeIndex + 1) % _themes.Length;
            InventoryModel.ChangeAppearence(new ChangeAppearanceData {BoardThemeId = _themes[_themeIndex] }, ChangeAppearanceSourceType.CheatEngine);
        }

        public override void OnRemove()
        {
            ThemeChangedSignal.RemoveListener(OnBoardSkinChanged);
            MediatedAdminPanelView.SwitchThemeSignal.RemoveListener(OnSwitchTheme);
            MediatedAdminPanelView.NextAvatarIdSet.RemoveListener(OnNextAvatarIdSet);
        }
    }
}
