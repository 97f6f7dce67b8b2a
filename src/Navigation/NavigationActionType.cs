/*
 * Navigation destinations and actions stored in one byte. Values are implicit and follow
 * declaration order, so None is ten and inserting a member shifts every later value.
 */
namespace BoardKings.Navigation 
{
    public enum NavigationActionType : byte
    {
        ThrowsStore,
        CashStore, 
        InAppPurchase,
        ItemBundlePurchase,
        Invite, 
        FacebookConnect,
        QuestPanel,
        Redirect,
        AppStore,
        ClosePopup,
        None,
        NoButton,
        Settings,
        News,
        Leaderboard,
        GemStore,
        LandmarkInventory,
        ThemeInventory,
        RedirectionToTournament,
        SpecialOffer,
        Promotion,
        MultiplierUi,
		CloseAllPopup,
        BundlesStore,
    }
}
