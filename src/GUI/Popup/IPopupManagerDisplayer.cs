/*
 * Displayer that enables or disables single popups or all of them, with a promise for an emptied
 * popup queue.
 */
using BoardKings.Billing;
using BoardKings.Game.DisplayManager;
using RSG;

namespace BoardKings.GUI.Popup {
  public interface IPopupManagerDisplayer : IDisplayer {
    void DisablePopup(PopupType popup);
    void EnablePopup(PopupType popup);
    void DisableAll();
    void EnableAll();

    IPromise PopupQueueEmptied { get; }
  }
}
