/*
 * Shop displayer with an active flag and settable next-open parameters.
 */
using BoardKings.Game.DisplayManager;

namespace BoardKings.GUI.Shop {
  public interface IShopPanelDisplayer : IDisplayer {
    bool IsActive { get; set; }
    ShopOpenParameters OverrideNextShopOpenParameters { get; set; }
  }
}
