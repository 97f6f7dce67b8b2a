/*
 * Declares the inventory model (selected ids, unlocking and appearance changes) plus a second
 * interface counting newly collected avatars, dice and themes. ApplyPlayerInventoryState takes
 * player metadata, themes and the own board skin, and InventoryDataReadySignal notifies listeners.
 * ChangeAppearence and UnlockTheme return promises, while the NoServer variant returns void and
 * gives callers nothing to wait on.
 */
using strange.extensions.signal.impl;
using BoardKings.GUI.Shop;
using BoardKings.Player;
using BoardKings.Themes;
using BoardKings.Themes.ContentData;
using BoardKings.Themes.Signals;
using RSG;

namespace BoardKings.Inventory
{
    public interface IInventoryModel
    {
        Signal InventoryDataReadySignal { get; }
        
        int SelectedThemeId { get; set; }
        int SelectedAvatarId { get; set; }
        
		int SelectedDiceId { get; set; }
        /// <summary>
        /// Readable only, unlike SelectedDiceId above.
        /// </summary>
        int SelectedDiceThemeId { get;}

        byte[] IdolsTypeOrder {get;set;}

        void ApplyPlayerInventoryState(PlayerMetaData playerMetaData,
            ThemeData[] themes, int ownBoardSkin);
        /// <summary>
        /// ChangeAppearanceSourceType defaults to Inventory when omitted.
        /// </summary>
        IPromise ChangeAppearence(ChangeAppearanceData changeAppearanceData, ChangeAppearanceSourceType ChangeAppearanceSourceType = ChangeAppearanceSourceType.Inventory);
        void ChangeAppearenceNoServer(ChangeAppearanceData changeAppearanceData, ChangeAppearanceSourceType ChangeAppearanceSourceType);
        void CollectAvatar(AvatarData avatarData);
		void UnlockDice(int diceId);
		/// <summary>
		/// Resolves with a nullable int, so callers must handle a null result.
		/// </summary>
		IPromise<int?> UnlockTheme(int themeId, bool sendServerRequest);
        IInventoryData InventoryData { get; }
        void RegisterAvatarDataToPeopleUpdate(int avatarId);
        byte GetNextAvatarType(AvatarData avatar);
    }

    public interface IInventoryNewCollectedModel
    {
        Signal CollectionChanged { get; }
        int GetNewCollectedCount();

        void AddNewAvatar(int avatarId);
        void AddNewDice(int diceId);
        void NewThemeAdded();

        bool IsAvatarNew(int avatarId);
        bool IsDiceNew(int diceId);

        void ResetAllItems();
    }

    /// <summary>
    /// Locked is 0, so it is the default box state.
    /// </summary>
    public enum InventoryBoxStateType
    {
        Locked,
        Unlocked,
        Used,
        Invisible
    }
}
