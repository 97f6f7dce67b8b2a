/*
 * Main panel displayer that shows or hides all of its parts or single parts by flag. It reports
 * the inventory position in world or canvas space. It exposes promises for a population update and
 * for hiding the friends badge.
 */
using BoardKings.Game.DisplayManager;
using UnityEngine;
using RSG;

namespace BoardKings.GUI.MainPanel {
  public interface IMainPanelDisplayer : IDisplayer {
    void ShowAll();
    void HideAll();
    void ShowHideCurrencyDisplay(CurrencyDisplayType currencyDisplay, bool show);
    void SetTimerActive(bool isActive);
    void ShowHideMenuButton(bool show);
    void ShowHideStoreButton(bool show);
    Vector3 GetInventoryWorldPosition(float distnaceFromCamera);
    Vector3 GetInventoryCanvasPosition();
    void DisableEnableInventoryButton(bool enable);
    void PlayInventoryButtonIndication();
    void ToggleCashIconAnimator(bool enable);
    IPromise PopulationResourceUpdated { get; }
    IPromise PlayHideFriendsBadge();
  }
}
