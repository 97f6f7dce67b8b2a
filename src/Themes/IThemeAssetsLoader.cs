/*
 * Entry point for theme-dependent assets. Board skins come from the default, a direct lookup by
 * ThemeChangeData, or a promise version of that lookup; player and dice skin data are keyed by
 * theme and dice ids. Other members load single sprites and objects, some at once and some as
 * promises, such as glue pieces sized by board size and the steal lock sprite.
 */
using BoardKings.Gatcha;
using BoardKings.Inventory;
using BoardKings.Layouts.Theme;
using BoardKings.Player;
using BoardKings.Themes.ContentData;
using BoardKings.Themes.Data;
using BoardKings.Themes.Signals;
using RSG;
using UnityEngine;

namespace BoardKings.Themes
{
    public interface IThemeAssetsLoader
    {
        IBoardSkinData GetDefaultSkin();

        IBoardSkinData GetBoardSkinData(ThemeChangeData themeChangeData);

        IPromise<IBoardSkinData> GetBoardSkinDataPromise(ThemeChangeData themeChangeData);

        IPlayerSkinAssets GetPlayerSkinData(int themeId);

        IDiceSkinAssets GetDiceSkinData(int themeId, int diceId);

        Sprite LoadAvatarSprite(int avatarId);
        Sprite LoadFlatAvatarSprite(int avatarId);
        IPromise<GameObject> LoadInnerGlue(int themeId, int boardSize);
        IPromise<GameObject> LoadOuterGlue(int themeId, int boardSize);
        Sprite LoadAvatarTintBackground(byte avatarType);
        Sprite LoadFlatDice(int diceId);
        IPromise<Sprite> LoadStealLockSprite(int themeId);
        Sprite LoadThemeLogo(int themeId);
        InventoryThemeBoxAssets LoadInventoryBox(int themeId);
        GameObject LoadVendingMachineBox(GatchaBoxType boxType, int themeId);
    }
}
