/*
 * Shop bundle badges; NA is an alias of None, both 0.
 */
namespace BoardKings.GUI.Shop.Communication.ServerObjects {
  public enum ItemBundleBadgeType {
    None,
    BestValue,
    Hot,
    BestSeller,
    NA = None,
  }
}
