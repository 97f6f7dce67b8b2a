/*
 * Choices offered by the rate-us popup: support, close or store.
 */
namespace BoardKings.GUI.Popup {
  public enum PopupRateUsActionType {
    Support,
    Close,
    Store
  }
}
