/*
 * Records what triggered a purchase, from None (0) through Special_Offer; values are implicit, so
 * member order sets them.
 */
namespace BoardKings.GUI.Shop.Communication.Signals {
  public enum PurchaseTriggerType {
    None,
    TopBar,
    Menu,
    OutOfRolls,
    OutOfGems,
    OutOfCoins,
    BuildingQuest,
    PromotionPopup,
    QuestMenu,
    LandmarkBar,
    Board,
    StarterPack,
    OneClickBuyRolls,
    NavigationButton,
    Special_Offer
  }
}
