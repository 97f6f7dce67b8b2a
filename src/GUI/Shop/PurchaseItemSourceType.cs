/*
 * Source passed to RequestPurchaseItem: store, popup or promotion.
 */
namespace BoardKings.GUI.Shop {
  public enum PurchaseItemSourceType {
    Store,
    Popup,
    Promotion,
  }
}
