/*
 * Lists the entry points from which the inventory can be opened.
 */
namespace BoardKings.GUI.InventoryPanel {
  public enum OpenInventorySourceType {
    Board,
    Menu,
    CompleteSet,
    ThemeSelect,
    Promotion,
    ShopClose,
    BottomPanel,
  }
}
