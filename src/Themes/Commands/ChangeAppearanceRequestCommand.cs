/*
 * Applies an appearance change to the local models: board theme, avatar and dice, each only when
 * its field in the request data is set. The theme step swaps the board skin and starts a theme
 * change. Afterwards the player and inventory data-changed signals are dispatched so views
 * refresh.
 */
using BoardKings.Board;
using BoardKings.Inventory;
using BoardKings.Inventory.Signals;
using BoardKings.Player;
using BoardKings.Player.Signals;
using BoardKings.Themes.Signals;
using BoardKings.TrainSystem;
using strange.extensions.command.impl;

namespace BoardKings.Themes.Commands
{
    public class ChangeAppearanceRequestCommand : Command
    {
        public ChangeAppearanceRequestCommand()
        {
        }

        [Inject]
        public IBoardModel BoardModel { get; private set; }

        [Inject]
        public IPlayerModel PlayerModel { get; private set; }

        [Inject]
        public IInventoryModel InventoryModel { get; private set; }

        [Inject]
        public ITrainSystemService TrainSystemService { get; private set; }

        [Inject]
        public IThemeAssetsProvider ThemeAssetsProvider { get; private set; }

        [Inject]
        public IThemeChangeService ThemeChangeService { get; private set; }

        [Inject]
        public PlayerDataChangedSignal PlayerDataChangedSignal { get; private set; }

        [Inject]
        public InventoryDataChangedSignal InventoryDataChangedSignal { get; private set; }

        [Inject]
        public ChangeAppearanceRequestData ChangeAppearanceDataParams { get; private set; }

        public override void Execute()
        {
            ApplyResponseBoardTheme();
            ApplyResponseAvatar();
            ApplyResponseDice();

            PlayerDataChangedSignal.Dispatch();
            InventoryDataChangedSignal.Dispatch();
        }

        /// <summary>
        /// An unavailable theme id is swapped for the local fallback id before it is stored. The
        /// old skin is read before the overwrite so that ThemeChangeData gets both the old and the
        /// new skin.
        /// </summary>
        private void ApplyResponseBoardTheme()
        {
            if (!ChangeAppearanceDataParams.CurrentSkinId.HasValue)
            {
                return;
            }

            var skinId = ChangeAppearanceDataParams.CurrentSkinId.Value;
            if (!ThemeAssetsProvider.IsThemeAvailable(skinId))
            {
                skinId = ThemeAssetsProvider.GetLocalFallbackThemeId();
            }

            var oldTheme = BoardModel.Skin;
            BoardModel.Skin = skinId;
            InventoryModel.SelectedThemeId = skinId;
            // The change is animated only when the player is not on a train.
            var shouldAnimateChange = !TrainSystemService.IsOnTrain;
            var themeChangeEventData = new ThemeChangeData(oldTheme, BoardModel.Skin, shouldAnimateChange);
            ThemeChangeService.ChangeTheme(themeChangeEventData);
        }

        /// <summary>
        /// A null avatar leaves the player and inventory avatar fields unchanged. When an avatar is
        /// set, PlayerDataChangedSignal is dispatched here and again in Execute, so its listeners
        /// run twice.
        /// </summary>
        private void ApplyResponseAvatar()
        {
            if (ChangeAppearanceDataParams.CurrentAvatar == null)
            {
                return;
            }
            
            PlayerModel.AvatarId = ChangeAppearanceDataParams.CurrentAvatar.AvatarId;
            PlayerModel.SetAvatarType(ChangeAppearanceDataParams.CurrentAvatar.AvatarType);
            PlayerModel.SetAvatarSize(ChangeAppearanceDataParams.CurrentAvatar.AvatarSize);
            InventoryModel.SelectedAvatarId = ChangeAppearanceDataParams.CurrentAvatar.AvatarId;
            PlayerDataChangedSignal.Dispatch();
        }

        /// <summary>
        /// Only a present dice id changes the selected dice.
        /// </summary>
        private void ApplyResponseDice()
        {
            if (!ChangeAppearanceDataParams.CurrentDiceId.HasValue)
            {
                return;
            }
            InventoryModel.SelectedDiceId = ChangeAppearanceDataParams.CurrentDiceId.Value;
        }
    }
}
