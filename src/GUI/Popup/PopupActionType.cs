/*
 * Outcomes a popup reports, from Closed through Buy and Cancel.
 */
namespace BoardKings.GUI.Popup {
  public enum PopupActionType {
    Closed,
    FacebookConnect,
    GuestLogin,
    OpenShop,
    RollsPurchased,
    AfterPurchaseParty,
    Buy,
    Cancel
  }
}
