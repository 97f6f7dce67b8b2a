/*
 * Shop sections; Beggining is first, so it is the zero default.
 */
namespace BoardKings.GUI.Shop {
  public enum ShopSectionType {
	Beggining,
    Premium,
    Keys,
    Energy,
    Bundle,
    Bundles,
    Coins,
    Gems,
  }
}
