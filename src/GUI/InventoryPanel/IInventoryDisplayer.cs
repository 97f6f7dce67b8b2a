/*
 * Displays the inventory panel: opens on a theme with flags for interactivity, logo, immediacy,
 * theme box and VM origin, the last three true by default, and hides behind a promise. It also
 * opens new themes, refreshes, plays the complete-set animation for a dice id, and gives avatar
 * world positions and the theme snapping centre.
 */
using RSG;
using UnityEngine;
using BoardKings.Game.DisplayManager;

namespace BoardKings.GUI.InventoryPanel
{
    public interface IInventoryDisplayer : IDisplayer
    {
        Vector3 GetInventoryAvatarWorldPosition(int avatarId, float distanceFromCamera);
        Vector3 GetThemeSnappingCenter();

        IPromise ShowOnTheme(OpenInventorySourceType openInventorySourceType, int themeId, bool isIntercatable, bool withLogo, bool immediate = true, bool showThemeBox = true, bool isFromVM = true);

        void OpenNewTheme(int themeId);
        IPromise Hide(bool userInitiatedHide = true, bool noAnimation = true);

        void RefreshInventory();

        IPromise ShowInventoryCompleteSetAnimation(int diceId);
    }
}
