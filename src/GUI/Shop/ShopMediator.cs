/*
 * Connects the shop view to the shop, resource, login-settings and analytics services, and drives
 * one shop session from opening to closing. When login settings arrive it works out whether the
 * sale timer is shown, the order of the shop sections and the special offer. OpenShopSignal then
 * runs OpenShop, which sets up the view and subscribes to successful purchases. Item clicks raise
 * a purchase request behind a loading overlay, and the success handler plays effects, adds to the
 * session statistics and may start a party. CloseShop reverses what OpenShop set up, and the
 * _closingShop flag blocks clicks and closing while the party delay runs.
 */
using System;
using System.Collections.Generic;
using BoardKings.Analytics;
using BoardKings.Analytics.Events;
using BoardKings.Audio.SFX;
using BoardKings.Board;
using BoardKings.Economy;
using BoardKings.GameCamera;
using BoardKings.Game.DisplayManager;
using BoardKings.GUI.MainPanel;
using BoardKings.GUI.Overlay;
using BoardKings.GUI.Shop.Communication.ServerObjects;
using BoardKings.GUI.Shop.Communication.Signals;
using BoardKings.GUI.UICanvas;
using BoardKings.Logs;
using BoardKings.LoginSettings;
using BoardKings.Navigation;
using BoardKings.PartyMode;
using BoardKings.Promotion;
using BoardKings.Services;
using BoardKings.Shop;
using BoardKings.Timing;
using BoardKings.Timing.SaleTimer;
using BoardKings.Timing.Timer;
using BoardKings.TrainSystem;
using BoardKings.Utils;
using BoardKings.Utils.DelayDispatch;
using BoardKings.Utils.GUI;
using BoardKings.Utils.StrangeIOC;
using BoardKings.Back;
using MideRel.Logs;
using MideRel.ServerComms.GameServerComms;
using MideRel.Utils;
using RSG;
using UnityEngine;
using UnityEngine.UI;
using Utils;
using Utils.GUI;
using Object = UnityEngine.Object;

namespace BoardKings.GUI.Shop
{
    public class ShopMediator : BaseMediator<ShopView>, IShopPanelDisplayer, IDisplayBorrower
    {
        /// <summary>
        /// Seconds between a purchase that starts a pending party and the delayed close of the
        /// shop.
        /// </summary>
        private const float DELAY_BEFORE_SHOP_PARTY_CLOSE = 1.5f;
        private const string LOGGER_PREFIX = "Shop";

        // ---- Member Variables
        private string _loadingOverlayToken;
        /// <summary>
        /// When false, OpenShop returns early and the shop does not open.
        /// </summary>
        private bool _isActive = true;
        /// <summary>
        /// Set only in OnLoginSettingsReady; OpenShop then starts a sale timer and CloseShop
        /// disposes it.
        /// </summary>
        private bool _shouldShowSaleTimer;
        /// <summary>
        /// Trigger of the current opening, read by the analytics reports and OpenPreviousSource,
        /// which resets it to None.
        /// </summary>
        private PurchaseTriggerType _purchaseTrigger;
        /// <summary>
        /// Created for each opening in InitializeShopView and nulled by StopShopping on close, so
        /// purchase counts cover one opening only.
        /// </summary>
        private ShoppingStatisticsData _shoppingStatisticsData;
        private SaleTimer _saleTimer;
        /// <summary>
        /// True during the party delay; OnShopItemClick and CloseShop do nothing until the delayed
        /// callback clears it.
        /// </summary>
        private bool _closingShop;
        /// <summary>
        /// Reset at each opening and passed to ShopDidDisappearSignal on close.
        /// </summary>
        private bool _wasPurchaseMade;
        /// <summary>
        /// Set once the images have loaded, so later openings skip InitializeShopImages.
        /// </summary>
        private bool _imagesInitialized;
        /// <summary>
        /// Offer currently shown in the view; set to null once a one-time offer is bought.
        /// </summary>
        private SpecialOfferWrapper _specialOfferWrapper;
        /// <summary>
        /// Section order built from store settings; stays null if the login settings carry no sale
        /// settings.
        /// </summary>
        private List<ShopSectionType> _storeSettingsBundlesSectionsOrder;

        // ---- Accessor Properties

        [Inject]
        public IResourcesModel ResourcesModel { get; set; }

        [Inject]
        public IDisplayManager DisplayManager { get; private set; }

        [Inject]
        public IDelayedDispatcher DelayedDispatcher { get; private set; }

        [Inject]
        public ILoginSettingsModel LoginSettingsModel { get; private set; }

        [Inject]
        public ISFXManager SFXManager { get; set; }

        [Inject]
        public IRootCameraController RootCameraController { get; set; }

        [Inject]
        public IMainUICanvas MainUICanvas { get; set; }

        [Inject]
        public IShopModel ShopModel { get; private set; }

        [Inject]
        public IBKAnalyticsManager BKAnalyticsManager { get; private set; }

        [Inject]
        public PostSuccessfulItemPurchaseSignal PostSuccessfulItemPurchaseSignal { get; set; }

        [Inject]
        public NavigationOfferSetupSignal NavigationOfferSetupSignal { get; set; }

        [Inject]
        public RequestItemPurchaseSignal RequestItemPurchaseSignal { get; set; }

        [Inject]
        public OpenShopSignal OpenShopSignal { get; private set; }

        [Inject]
        public PostFailedItemPurchaseSignal PostFailedItemPurchaseSignal { get; private set; }

        [Inject]
        public IPartyModeService PartyModeService { get; private set; }

        [Inject]
        public IOverlayManager LoadingOverlayManager { get; private set; }

        [Inject]
        public IBKLoggingService BKLoggingService { get; private set; }

        [Inject]
        public ITimerRunner TimerRunner { get; private set; }

        [Inject]
        public IServerTimeTranslator TimeTranslator { get; private set; }

        [Inject]
        public INavigationService NavigationService { get; private set; }

        [Inject]
        public IPromotionManager PromotionManager { get; set; }

        [Inject]
        public IBackManager BackManager { get; private set; }

        [Inject]
        public IBoardModel BoardModel { get; private set; }

        [Inject]
        public ITrainSystemService TrainSystemService { get; private set; }

        [Inject]
        public IImageProvider ImageProvider { get; private set; }

        [Inject]
        public ICanvasScreenManager CanvasScreenManager { get; private set; }

        public bool IsActive
        {
            get { return _isActive; }
            set { _isActive = value; }
        }
        /// <summary>
        /// One-shot override: the next OpenShop uses these parameters in place of the signal's and
        /// then clears them.
        /// </summary>
        public ShopOpenParameters OverrideNextShopOpenParameters { get; set; }

        // ---- Mediator Methods

        [PostConstruct]
        public void Initialize()
        {
            // Registered at construction so other code can reach the shop through the display
            // manager.
            DisplayManager.RegisterDisplayer<IShopPanelDisplayer>(this);
        }

        public override void OnRegister()
        {
            base.OnRegister();

            // AddOnce means the sale and offer setup runs a single time.
            LoginSettingsModel.LoginSettingsReadySignal.AddOnce(OnLoginSettingsReady);

            MediatedView.OnShopItemClick += OnShopItemClick;
            MediatedView.OnShopCloseButtonClick += CloseShop;

            // The success listener is added only while the shop is open (see OpenShop), whereas
            // opening and failures are heard all the time.
            OpenShopSignal.AddListener(OpenShop);

            PostFailedItemPurchaseSignal.AddListener(OnFailedPurchase);
        }

        private void OnLoginSettingsReady()
        {
            // Returning here also skips the section order and the special offer, not just the sale
            // timer.
            if (LoginSettingsModel.LoginSettings.SaleSettings == null)
            {
                return;
            }

            var idleSaleSettings = LoginSettingsModel.LoginSettings.SaleSettings;

            var saleEnabled = idleSaleSettings.SaleEnabled;
            var showSaleTimer = idleSaleSettings.ShowSaleTimer;
            var timeToSaleEnd = LoginSettingsModel.TimeToSaleEnd();
            // A sale end that is now or already past gives a span of zero or less, which hides the
            // timer.
            var expirationTimePassed = timeToSaleEnd <= TimeSpan.Zero;

            _shouldShowSaleTimer = saleEnabled && showSaleTimer && !expirationTimePassed;
            
            _storeSettingsBundlesSectionsOrder = BundleOrderFromStoreSettings(LoginSettingsModel.LoginSettings.StoreSettings);
            
            if (ShopModel.SpecialOffer != null)
            {
                var specialOfferWrapper = new SpecialOfferWrapper(ShopModel.SpecialOffer, GetSpecialOfferSaleTimer());

                // The offer is set up only when its sprite has loaded, and that callback also
                // hides any loading overlay.
                ImageProvider.GetImageSprite(ShopModel.SpecialOffer.SpecialOfferShopImageURL).Then(sprite =>
                {
                    specialOfferWrapper.Sprite = sprite;
                    InitializeSpecialOffer(specialOfferWrapper);

                    HideOverlay();
                });
            }
        }

        private void InitializeShopView(PurchaseTriggerType purchaseTrigger)
        {
            _purchaseTrigger = purchaseTrigger;
            _shoppingStatisticsData = new ShoppingStatisticsData();

            // CanAffordBundle is passed as a callback, so the view asks the resources model for
            // each bundle price.
            MediatedView.Initialize(
                ImageProvider,
                PlaySuccessfulPurchaseEffects,
                ShopModel.ShopItems,
                _storeSettingsBundlesSectionsOrder,
                BKLoggingService.GetLogger(LOGGER_PREFIX),
                CanAffordBundle);
        }

        /// <summary>
        /// Sorts the four sections by their configured location, ascending. Example: Bundle 2, Keys
        /// 0, Premium 1, Energy 3 gives Keys, Premium, Bundle, Energy. List.Sort is not stable, so
        /// sections with equal locations may come out in either order.
        /// </summary>
        private static List<ShopSectionType> BundleOrderFromStoreSettings(StoreSettings storeSettings)
        {
            List<KeyValuePair<ShopSectionType, byte>> sectionLocations = new List<KeyValuePair<ShopSectionType, byte>>
            {
                new KeyValuePair<ShopSectionType, byte>(ShopSectionType.Bundle, storeSettings.BundlePackagesLocation),
                new KeyValuePair<ShopSectionType, byte>(ShopSectionType.Keys, storeSettings.CoinPackagesLocation),
                new KeyValuePair<ShopSectionType, byte>(ShopSectionType.Premium, storeSettings.GemPackagesLocation),
                new KeyValuePair<ShopSectionType, byte>(ShopSectionType.Energy, storeSettings.RollPackagesLocation)
            };

            sectionLocations.Sort((a, b) => a.Value.CompareTo(b.Value));
            List<ShopSectionType> shopSectionTypeList = sectionLocations.ConvertAll(keyValuePair => keyValuePair.Key);
            return shopSectionTypeList;
        }

        private bool CanAffordBundle(BKResource bundlePrice)
        {
            return ResourcesModel.CanPlayerAffordResource(bundlePrice);
        }

        /// <summary>
        /// Setups the shop to show a special offer.
        /// Has to be called after the Shop Model has content and after the shop itself has been initialized.
        /// </summary>
        private void InitializeSpecialOffer(SpecialOfferWrapper specialOffer)
        {
            _specialOfferWrapper = specialOffer;
            MediatedView.SetupSpecialOffer(_specialOfferWrapper);
        }

        public override void OnRemove()
        {
            MediatedView.OnShopCloseButtonClick -= CloseShop;
            MediatedView.OnShopItemClick -= OnShopItemClick;

            base.OnRemove();
        }

        private void OnShopItemClick(ItemsBundle bundle)
        {
            // If the bundle cannot be paid for, or a party close is pending, the view snaps
            // straight to the Premium section and no purchase is requested.
            if (!CanAffordShopItem(bundle) || _closingShop)
            {
                MediatedView.SnapToElement(ShopSectionType.Premium, false, 0f);
                return;
            }

            // The overlay token is kept so that success, failure or close can hide this overlay.
            LoadingOverlayManager.Show(OverlayType.Transparent, out _loadingOverlayToken);

            RequestItemPurchaseSignal.Dispatch(bundle, PurchaseItemSourceType.Store);

            SFXManager.Play("TapClick");
        }

        private bool CanAffordShopItem(ItemsBundle bundle)
        {
            // A null bundle is never affordable, and in-app bundles always pass this check.
            // Example: a price of 50 with 40 premium currency, not in-app, gives false.
            return bundle != null && (bundle.Price <= ResourcesModel.PremiumCurrency || bundle.IsInApp());
        }

        /// <summary>
        /// Callback handed to the view. It sends the particle amount and the item's world position
        /// as a resource-bought signal.
        /// </summary>
        private void PlaySuccessfulPurchaseEffects(ShopItem shopItem, PurchaseItemType itemType,
            long particleAmount)
        {
            var signal = this.GetSignal<ShopResourceBoughtSignal>();

            var shopResourceBoughtSignalContext = new ShopResourceBoughtSignalContext
            {
                ResourceVisualAmount = particleAmount,
                WorldPosition = shopItem.transform.position,
                Type = itemType.GetResourceChangeTypeFromPurchaseItemType()
            };

            signal.Dispatch(shopResourceBoughtSignalContext);
        }

        /// <summary>
        /// Runs only between OpenShop and CloseShop, because that is the span in which it is
        /// subscribed.
        /// </summary>
        private void OnSuccessfulPurchase(ItemsBundle bundle, List<PurchasedItem> resources,
            int newPremiumCurrencyCount, string transactionId)
        {
            _wasPurchaseMade = true;

            MediatedView.PlayPurchaseEffects(bundle, resources);
            HideOverlay();

            SFXManager.Play("PremiumStorePurchase");

            // A one-time special offer whose package ID matches the bought bundle is removed from
            // the view. A navigation offer pointing at the special offer is cleared as well.
            if (_specialOfferWrapper != null && _specialOfferWrapper.Data.StoreBundle.JellyPackageID == bundle.JellyPackageID &&
                _specialOfferWrapper.Data.IsOneTime)
            {
                InitializeSpecialOffer(null);

                if (NavigationService.NavigationOffer != null && NavigationService.NavigationOffer.NavigationAction == NavigationActionType.SpecialOffer)
                {
                    NavigationOfferSetupSignal.Dispatch(null);
                }
            }
            
            LogShopping(bundle, resources);

            // When a party is pending on the player's own board and not on the train, the shop
            // stays open for the delay with _closingShop set. It then clears the flag, closes and
            // starts the party, and CloseShop skips OpenPreviousSource because the party is still
            // pending.
            if (PartyModeService.HasPartyPending && BoardModel.IsOwnBoard && !TrainSystemService.IsOnTrain)
            {
                _closingShop = true;

                DelayedDispatcher.Dispatch(() =>
                {
                    _closingShop = false;

                    CloseShop();
                    PartyModeService.StartParty(bundle.JellyPackageID, transactionId);
                }, DELAY_BEFORE_SHOP_PARTY_CLOSE);
            }
            else
            {
                // Otherwise the bundles are rebuilt so the shop reflects the purchase.
                MediatedView.SetupShopBundles(ShopModel, GetShopViewType());
            }
        }

        private ShopView.ShopModeType GetShopViewType()
        {
            // Facebook builds always show in-game items only; other platforms add store items once
            // billing is initialized.
            if (TargetPlatformHelper.CurrentDeploymentPlatform == TargetPlatformType.Facebook)
            {
                return ShopView.ShopModeType.InGameOnly;
            }

            return ShopModel.IsBillingInitialized ? ShopView.ShopModeType.InGameAndStore : ShopView.ShopModeType.InGameOnly;
        }

        private void OnFailedPurchase(Response<ServerResponsePurchaseItem> response)
        {
            HideOverlay();

            BKLoggingService.Log("Not Implemented", LogLevelType.Error);
        }

        private void HideOverlay()
        {
            // A null token means no overlay is up; clearing it after Hide keeps a second call from
            // hiding it again.
            if (_loadingOverlayToken != null)
            {
                LoadingOverlayManager.Hide(_loadingOverlayToken);
                _loadingOverlayToken = null;
            }
        }

        #region Shop Actions

        private void OpenShop(ShopOpenParameters shopOpenParameters)
        {
            // Reset before the active check, so even an ignored open clears the flag.
            _wasPurchaseMade = false;

            if (!_isActive)
            {
                return;
            }
            
            if (OverrideNextShopOpenParameters != null)
            {
                shopOpenParameters = OverrideNextShopOpenParameters;
                OverrideNextShopOpenParameters = null;
            }

            // Must come before ShowPanel because it passes the items, section order and callbacks
            // to the view.
            InitializeShopView(shopOpenParameters.PurchaseTriggerType);
            MediatedView.InitializeProxy(CanvasScreenManager);

            // A new sale timer is created on each opening and disposed in CloseShop.
            if (_shouldShowSaleTimer)
            {
                MediatedView.SetActiveSaleTimer(true);
                StartTickerTimer();
            }

            MediatedView.ShowPanel(ShopModel, GetShopViewType());

            if (shopOpenParameters.ShowFocusOnElementOverlay)
            {
                MediatedView.TutorialShopMode(true);
            }

            if (_specialOfferWrapper != null)
            {
                MediatedView.SetupSpecialOffer(_specialOfferWrapper);
            }

            MediatedView.SnapToElement(shopOpenParameters.SectionItemType, shopOpenParameters.SnapImmediately, shopOpenParameters.DelayBeforeSnap);

            // Removed again in CloseShop.
            PostSuccessfulItemPurchaseSignal.AddListener(OnSuccessfulPurchase);

            SFXManager.Play("OpenPopup");

            ReportOpened();

            BackManager.RegisterBack(MediatedView, CloseShop);
            // Turns the cash icon animator off while the shop is open; CloseShop turns it back on.
            DisplayManager.UseDisplayer<IMainPanelDisplayer>(this, displayer => displayer.ToggleCashIconAnimator(false));

            if (!_imagesInitialized)
            {
                InitializeShopImages();
            }
        }

        /// <summary>
        /// Hides the view behind a transparent overlay until the images are ready. It uses the
        /// model's ready promise if one exists and otherwise loads ShopItemsImages itself, then
        /// shows the view and marks the images as loaded.
        /// </summary>
        private void InitializeShopImages()
        {
            GameObjectUtils.SafeSetActive(MediatedView.gameObject, false);
            LoadingOverlayManager.Show(OverlayType.Transparent, out _loadingOverlayToken);

            var promise = ShopModel.ShopImagesReadyPromise ?? ImageProvider.LoadImages(ShopModel.ShopItemsImages.ToArray()).Finally((Action)null);

            promise.Then(() =>
            {
                GameObjectUtils.SafeSetActive(MediatedView.gameObject, true);
                LoadingOverlayManager.Hide(_loadingOverlayToken);
                _imagesInitialized = true;
            });
        }

        private void CloseShop()
        {
            // Ignored during the party delay; the delayed callback clears _closingShop before
            // calling this.
            if (_closingShop)
            {
                return;
            }

            MediatedView.HidePanel();
            this.GetSignal<ShopDidDisappearSignal>().Dispatch(_wasPurchaseMade);

            PostSuccessfulItemPurchaseSignal.RemoveListener(OnSuccessfulPurchase);

            SFXManager.Play("ClosePopup");
            HideOverlay();

            // Mirrors the timer setup in OpenShop, which happens only under the same flag.
            if (_shouldShowSaleTimer)
            {
                MediatedView.SetActiveSaleTimer(false);
                _saleTimer.Dispose();
                _saleTimer = null;
            }

            // Must run before StopShopping, because the close event carries the statistics that
            // StopShopping nulls.
            ReportClosed();
            StopShopping();

            BackManager.UnregisterBack(MediatedView);
            this.GetSignal<ShopClosedSignal>().Dispatch();

            // With a party pending, the panel that opened the shop is not reopened.
            if (!PartyModeService.HasPartyPending)
            {
                OpenPreviousSource();
            }

            DisplayManager.UseDisplayer<IMainPanelDisplayer>(this, displayer => displayer.ToggleCashIconAnimator(true));
        }

        private void LogShopping(ItemsBundle bundle, List<PurchasedItem> resources)
        {
            _shoppingStatisticsData.ItemsPurchased++;

            // In-app bundles count as zero premium spent. Example: a non-in-app bundle priced 30
            // adds 30 premium currency to ResourcesSpent.
            BKResource resourcesSpent = new BKResource {PremiumCurrency = bundle.IsInApp() ? 0 : bundle.Price};
            _shoppingStatisticsData.ResourcesSpent += resourcesSpent;

            BKResource totalResources = GetTotalResources(resources);
            _shoppingStatisticsData.GrantedResources += totalResources;

            if (BKAnalyticsManager.IsInSession)
            {
                BKAnalyticsManager.SessionStatistics.AddUsedResources(resourcesSpent);
            }
        }

        private void StopShopping()
        {
            _shoppingStatisticsData = null;
        }

        private void OpenPreviousSource()
        {
            // Only QuestMenu leads back to a panel; for every trigger, the trigger is reset to
            // None afterwards.
            switch (_purchaseTrigger)
            {
                case PurchaseTriggerType.QuestMenu:
                    this.GetSignal<OpenUIPanelSignal>().Dispatch(UIPanelType.QuestMenuPanel, null);
                    break;
            }

            _purchaseTrigger = PurchaseTriggerType.None;
        }

        private void ReportOpened()
        {
            // Analytics events are sent only inside a session.
            if (!BKAnalyticsManager.IsInSession)
            {
                return;
            }

            BKAnalyticsManager.SendSessionEvent(new BKAnalyticsEventStoreOpened(_purchaseTrigger, GetPromotionTriggeredByData()));
        }

        private void ReportClosed()
        {
            if (!BKAnalyticsManager.IsInSession)
            {
                return;
            }

            BKAnalyticsManager.SendSessionEvent(new BKAnalyticsEventStoreClosed(_purchaseTrigger, _shoppingStatisticsData, GetPromotionTriggeredByData()));
        }

        private string GetPromotionTriggeredByData()
        {
            string promotionTriggeredBy = null;

            if (_purchaseTrigger == PurchaseTriggerType.PromotionPopup)
            {
                // Only the PromotionPopup trigger reports a source: the popup ID of the first
                // sequential promotion. Every other trigger gives null.
                promotionTriggeredBy = PromotionManager.SequentialPromotions[0].Data.PromoPopupID;
            }

            return promotionTriggeredBy;
        }

        private BKResource GetTotalResources(List<PurchasedItem> purchasedItems)
        {
            // Adds purchased amounts by type, and other item types are ignored. Example: Keys 10,
            // Keys 5 and Energy 20 give Keys 15 and Energy 20. Energy and premium go through the
            // Safe setters.
            BKResource totalResources = new BKResource();

            foreach (var purchasedItem in purchasedItems)
            {
                switch (purchasedItem.ItemType)
                {
                    case PurchaseItemType.Keys:
                        totalResources.Keys += purchasedItem.Amount;
                        break;
                    case PurchaseItemType.Energy:
                        totalResources.SetLongEnergySafe(totalResources.Energy + purchasedItem.Amount);
                        break;
                    case PurchaseItemType.Premium:
                        totalResources.SetLongPremiumSafe(totalResources.PremiumCurrency + purchasedItem.Amount);
                        break;
                }
            }

            return totalResources;
        }

        #endregion
        #region Shop Sales Timer

        private SaleTimer GetSpecialOfferSaleTimer()
        {
            // Returns null when there is no offer or when the offer's timer is turned off.
            if (ShopModel.SpecialOffer == null)
            {
                return null;
            }

            return ShopModel.SpecialOffer.SpecialOfferShowTimer
                ? new SaleTimer(TimerRunner, TimeTranslator, ShopModel.SpecialOffer.SpecialOfferTimer)
                : null;
        }

        private void StartTickerTimer()
        {
            // A missing sale end timestamp becomes 0. The view receives the timer updates as its
            // consumer.
            _saleTimer = new SaleTimer(TimerRunner, TimeTranslator, LoginSettingsModel.SaleEndTimestamp ?? 0);
            _saleTimer.AddConsumer(MediatedView);
        }

        #endregion
    }
}
