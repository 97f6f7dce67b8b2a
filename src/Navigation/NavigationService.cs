/*
 * Turns a navigation action type and its source into a concrete step. Most steps dispatch an
 * injected signal that opens a panel, shop or popup; the rest open a URL, show promotions or
 * request a purchase. One Navigate overload handles the purchase actions that need an ItemsBundle,
 * and the other handles every action driven by an optional string. Several actions run only on the
 * player's own board or while a feature is available, and otherwise return, logging an error only
 * in the multiplier case. The service also keeps the last offer wrapper received on
 * NavigationOfferSetupSignal, which PostConstruct subscribes to once injection has filled the
 * properties.
 */
using BoardKings.Analytics;
using BoardKings.Analytics.Events.Landmarks;
using BoardKings.Board;
using BoardKings.GUI.InventoryPanel;
using BoardKings.GUI.InventoryPanel.Data;
using BoardKings.GUI.InventoryPanel.Signals;
using BoardKings.GUI.News.Signals;
using BoardKings.GUI.Popup;
using BoardKings.GUI.Popup.Signals;
using BoardKings.GUI.Shop;
using BoardKings.GUI.Shop.Communication.Signals;
using BoardKings.GUI.Trial.Tournament;
using BoardKings.Game.Communication;
using BoardKings.GUI.Invite.Signals;
using BoardKings.GUI.Leaderboard.Communication.Signals;
using BoardKings.GUI.Settings.Signals;
using BoardKings.Landmarks.Data;
using BoardKings.Landmarks.Signals;
using BoardKings.Logs;
using BoardKings.MissionPanel.Signals;
using BoardKings.Multipliers.Signals;
using BoardKings.Promotion;
using BoardKings.Services;
using BoardKings.Shop;
using BoardKings.Tournament;
using BoardKings.Tournament.Data;
using BoardKings.Utils;
using BoardKings.Utils.GUI;
using MideRel.Logs;
using strange.extensions.context.api;

namespace BoardKings.Navigation
{
    public class NavigationService : INavigationService
    {
        /// <summary>
        /// Format for the error logged when multipliers are unavailable; the action type's enum
        /// name fills the placeholder.
        /// </summary>
        private const string NAVIGATION_ERROR_FORMAT = "There was an error navigating to {0}";
        /// <summary>
        /// Last wrapper received on NavigationOfferSetupSignal; null until the first dispatch, and
        /// each later dispatch replaces it.
        /// </summary>
        private NavigationOfferWrapper _navigationOffer;

        public NavigationService()
        {
        }

        /// <summary>
        /// These properties are filled by the injection framework after construction, so none of
        /// them can be used in the constructor; that is why the signal subscription happens in
        /// PostConstruct.
        /// </summary>
        [Inject]
        public ShowNewsPanelSignal ShowNewsPanelSignal { get; set; }
        
        [Inject]
        public OpenShopSignal OpenShopSignal { get; set; }

        [Inject]
        public OpenUIPanelSignal OpenUIPanelSignal { get; private set; }

        [Inject]
        public OpenMissionPanelSignal OpenMissionPanelSignal { get; private set; }

        [Inject]
        public ShowPopupSignal ShowPopupSignal { get; private set; }
        
        [Inject]
        public ShowLeaderboardPanelSignal ShowLeaderboardPanelSignal { get; set; }

        [Inject]
        public RequestItemPurchaseSignal RequestItemPurchaseSignal { get; set; }

        [Inject]
        public ShowInvitePanelSignal ShowInvitePanelSignal { get; set; }

        [Inject]
        public OpenInventoryPanelSignal OpenInventoryPanelSignal { get; set; }
        
        [Inject]
        public ShowSettingsSignal ShowSettingsSignal { get; set; }
        
        [Inject]
        public OpenLandmarkBarSignal OpenLandmarkBarSignal { get; private set; }
        
        [Inject]
        public NavigationOfferSetupSignal NavigationOfferSetupSignal { get; private set; }

        [Inject]
        public ChangeMultiplierPanelVisibility ChangeMultiplierPanelVisibility { get; private set; }        

        [Inject]
        public ITournamentCampaignService TournamentCampaignService { get; set; }

        [Inject]
        public IPromotionManager PromotionManager { get; private set; }

        [Inject]
        public IGameServerMediatorService GameServerMediatorService { get; set; }
        
        [Inject]
        public IStoreUrlUtility StoreUrlUtil { get; set; }
        
        [Inject]
        public IMultiplierService MultiplierService { get; private set; }       
        
        [Inject]
        public IBKLoggingService BKLoggingService { get; private set; }
        
        [Inject]
        public IBoardModel BoardModel { get; private set; }

        #region Public Properties

        /// <summary>
        /// Unwraps the stored offer, giving null when no offer has been set up yet.
        /// </summary>
        public NavigationOffer NavigationOffer
        {
            get { return _navigationOffer == null ? null : _navigationOffer.NavigationOffer; }
        }

        #endregion

        #region IPostConstruct Members

        /// <summary>
        /// Runs after injection, so NavigationOfferSetupSignal is already assigned when the
        /// listener is added.
        /// </summary>
        [PostConstruct]
        public void PostConstruct()
        {
            NavigationOfferSetupSignal.AddListener(SetupNavigationOffer);
        }

        #endregion

        #region INavigationService Members

        /// <summary>
        /// Handles only the two purchase actions; any other action type passed here does nothing,
        /// and sourceType is not used.
        /// </summary>
        public void Navigate(NavigationActionType navigationType, NavigationSourceType sourceType, ItemsBundle bundle)
        {
            switch (navigationType)
            {
                // InAppPurchase sends the whole bundle through RequestItemPurchaseSignal, while
                // ItemBundlePurchase asks the game server directly using only the bundle's package
                // ID.
                case NavigationActionType.InAppPurchase:
                    PreformInAppAction(bundle);
                    break;
                case NavigationActionType.ItemBundlePurchase:
                    PreformItemBundleAction(bundle);
                    break;
            }
        }

        /// <summary>
        /// Handles every action that needs at most a string: a URL for Redirect, or the value
        /// passed to ShowPromotion for Promotion. Action types without a case, including the two
        /// purchase types, do nothing here.
        /// </summary>
        public void Navigate(NavigationActionType navigationType, NavigationSourceType sourceType, string navigationUrl = null)
        {
            // Only NavigationButton maps to NavigationBtn; every other source, Promotion included,
            // reaches the promotion manager as Intro. For example, a ClosePopup from a Promotion
            // source shows the next promotion with Intro as its trigger.
            var triggerType = sourceType == NavigationSourceType.NavigationButton
                ? PromotionTriggerByType.NavigationBtn
                : PromotionTriggerByType.Intro;
            
            switch (navigationType)
            {
                case NavigationActionType.News:
                    PreformNewsAction();
                    break;
                case NavigationActionType.Invite:
                    PreformInviteAction();
                    break;
                case NavigationActionType.QuestPanel:
                    PreformOpenQuestPanelAction();
                    break;
                case NavigationActionType.FacebookConnect:
                    PreformFacebookConnectAction();
                    break;
                case NavigationActionType.Leaderboard:
                    PreformOpenLeaderboardAction();
                    break;
                case NavigationActionType.Redirect:
                    PreformRedirectAction(navigationUrl);
                    break;
                case NavigationActionType.Settings:
                    PreformOpenSettingsAction();
                    break;
                case NavigationActionType.AppStore:
                    PreformAppStoreAction();
                    break;
                case NavigationActionType.GemStore:
                    // The five store actions differ only in the shop section they open; the source
                    // is passed on to be turned into a purchase trigger.
                    PreformOpenStoreAction(ShopSectionType.Premium, sourceType);
                    break;
                case NavigationActionType.CashStore:
                    PreformOpenStoreAction(ShopSectionType.Keys, sourceType);
                    break;
                case NavigationActionType.ThrowsStore:
                    PreformOpenStoreAction(ShopSectionType.Energy, sourceType);
                    break;
                case NavigationActionType.BundlesStore:
                    PreformOpenStoreAction(ShopSectionType.Bundle, sourceType);
                    break;
                case NavigationActionType.SpecialOffer:
                    PreformOpenStoreAction(ShopSectionType.Beggining, sourceType);
                    break;
                case NavigationActionType.LandmarkInventory:
                    PreformLandmarkNavigation();
                    break;
                case NavigationActionType.ThemeInventory:
                    PreformThemeNavigation();
                    break;
                case NavigationActionType.RedirectionToTournament:
                    PreformTournamentAction();
                    break;
                case NavigationActionType.Promotion:
                    PromotionManager.ShowPromotion(navigationUrl, triggerType);
                    break;
                case NavigationActionType.MultiplierUi:
                    PreformMultiplierAction();
                    break;    
                case NavigationActionType.None:
                    // Intentionally left empty
                    break;
                case NavigationActionType.ClosePopup:
                    // Closing a popup chains to the next promotion only when that popup came from
                    // a promotion; closing any other popup does nothing here.
                    if (sourceType == NavigationSourceType.Promotion)
                    {
                        PromotionManager.ShowNextPromotion(triggerType);
                    }
                    break;
            }
        }
        #endregion

        private void SetupNavigationOffer(NavigationOfferWrapper offer)
        {
            _navigationOffer = offer;
        }

        private void PreformNewsAction()
        {
            ShowNewsPanelSignal.Dispatch();
        }
        
        private void PreformLandmarkNavigation()
        {
            // The landmark bar opens only on the player's own board; on another board the request
            // is dropped without a log.
            if (!BoardModel.IsOwnBoard)
                return;

            // The trigger is always recorded as PromotionPopup, whatever source called Navigate.
            var data = new LandmarkBarTriggerData
            {
                TriggerBy = BKAnalyticsLandmarkScreenOpenTriggerType.PromotionPopup
            };

            OpenLandmarkBarSignal.Dispatch(data);
        }
        
        private void PreformThemeNavigation()
        {
            // Same own-board rule as the landmark bar; the trigger is fixed to Promotion and the
            // panel is asked to animate immediately, regardless of the caller's source.
            if (!BoardModel.IsOwnBoard)
                return;
            
            var data = new InventoryPanelTriggerData
            {
                Trigger = OpenInventorySourceType.Promotion,
                ImmediateAnimation = true
            };
            
            OpenInventoryPanelSignal.Dispatch(data);
        }

        private void PreformTournamentAction()
        {
            // The tournament campaign UI opens on its current view unless the campaign state is
            // NotAvailable, in which case the request is dropped.
            if (TournamentCampaignService.TournamentCampaignState == TournamentCampaignStateType.NotAvailable)
                return;

            OpenUIPanelSignal.Dispatch(UIPanelType.TournamentCampaignUI, TournamentCampaignViewType.Current);
        }
        
        private void PreformOpenStoreAction(ShopSectionType sectionItemType, NavigationSourceType sourceType)
        {
            // Sources other than Promotion and NavigationButton keep None as the purchase trigger.
            PurchaseTriggerType openStoreSourceType = PurchaseTriggerType.None;
            switch (sourceType)
            {
                case NavigationSourceType.Promotion:
                    openStoreSourceType = PurchaseTriggerType.PromotionPopup;
                    break;
                case NavigationSourceType.NavigationButton:
                    openStoreSourceType = PurchaseTriggerType.NavigationButton;
                    break;
            }

            OpenShopSignal.Dispatch(new ShopOpenParameters(openStoreSourceType, sectionItemType));
        }
      
        private void PreformMultiplierAction()
        {
            if (!BoardModel.IsOwnBoard)
                return;
            
            // Unlike the own-board check above, missing multipliers count as an error and are
            // logged before returning.
            if (!MultiplierService.MultipliersAvailable)
            {
                BKLoggingService.Log(string.Format(NAVIGATION_ERROR_FORMAT, NavigationActionType.MultiplierUi),
                    LogLevelType.Error);
                return;
            }

            // Dispatching true asks for the multiplier panel to be shown.
            ChangeMultiplierPanelVisibility.Dispatch(true);
        }
        
        private void PreformInviteAction()
        {
            // The invite source is always PromotionPopup, regardless of the caller.
            ShowInvitePanelSignal.Dispatch(InviteSourceType.PromotionPopup);
        }
        
        private void PreformOpenQuestPanelAction()
        {
            // The mission panel, like the landmark and theme panels, opens only on the player's
            // own board.
            if (!BoardModel.IsOwnBoard)
                return;
            
            OpenMissionPanelSignal.Dispatch();
        }

        private void PreformFacebookConnectAction()
        {
            // Shown with Critical priority; the second argument is passed as null.
            var data = new ShowPopupData(PopupType.FacebookConnect, null, PopupPriorityType.Critical);
            ShowPopupSignal.Dispatch(data);
        }

        private void PreformOpenLeaderboardAction()
        {
            ShowLeaderboardPanelSignal.Dispatch();
        }
        
        private void PreformInAppAction(ItemsBundle bundle)
        {
            // Both purchase paths report Promotion as the purchase source.
            RequestItemPurchaseSignal.Dispatch(bundle, PurchaseItemSourceType.Promotion);
        }

        private void PreformRedirectAction(string url)
        {
            // The URL is passed as given, so a Redirect with no navigationUrl passes null.
            OpenURLUtil.OpenURL(url);
        }
        
        private void PreformOpenSettingsAction()
        {
            ShowSettingsSignal.Dispatch();
        }
       
        private void PreformItemBundleAction(ItemsBundle bundle)
        {
            GameServerMediatorService.RequestPurchaseItem(bundle.JellyPackageID, PurchaseItemSourceType.Promotion);
        }

        private void PreformAppStoreAction()
        {
            // The injected utility resolves the store URL for the current platform before it is
            // opened.
            var url = StoreUrlUtil.GetPlatformStoreUrl();
            OpenURLUtil.OpenURL(url);
        }
    }
}
