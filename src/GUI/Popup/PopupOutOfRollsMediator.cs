/*
 * Runs the popup that sells an energy bundle for premium currency. It greys out the price when the
 * balance is too low, and it runs the purchase. OnInitialize wires the buttons and fills the texts
 * from the OutOfRollsPopupContext bundle, and that fill runs again on every show. A gem click
 * either requests the purchase or closes this popup and opens the out-of-gems popup. A purchase
 * request gets one-shot success and failure listeners and a loading overlay whose token both
 * handlers share. Each frame, Update refreshes the next-roll countdown, and the popup closes
 * itself once Energy reaches the current multiplier.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BoardKings.Analytics.Events;
using BoardKings.Economy;
using BoardKings.GUI.Overlay;
using BoardKings.GUI.Shop.Communication.Signals;
using BoardKings.GUI.Popup.Signals;
using BoardKings.Player;
using BoardKings.Player.Signals;
using BoardKings.Services;
using BoardKings.Shop;
using BoardKings.Utils;
using MideRel.Logs;
using MideRel.ServerComms.GameServerComms;
using UnityEngine;
using strange.extensions.context.api;
using BoardKings.GUI.Shop;
using BoardKings.GUI.Shop.Communication.ServerObjects;

namespace BoardKings.GUI.Popup
{
    /// <summary>
    /// The three private fields carry state from ConfigurePopupVisuals to the click handler and the
    /// purchase result handlers.
    /// </summary>
    public class PopupOutOfRollsMediator : BaseReportingPopupMediator
    {
        #region constants

        private const string CLOSE_BUTTON_NAME = "closeButton";
        private const string GEM_BUTTON_NAME = "gemButton";
        private const string TIMER_TEXT_NAME = "timerText";
        private const string ROLL_AMOUNT_NAME = "rollAmount";
        private const string ONLY_TEXT_NAME = "onlyText";
        private const string ONLY_GREYED_TEXT_NAME = "onlyGreyedText";
        private const string GEM_AMOUNT_NAME = "gemAmount";
        private const string GEM_GREYED_AMOUNT_NAME = "gemGreyedAmount";
        private const string BACKGROUND_NAME = "background";
        #endregion

        [Inject] 
        public PopupOutOfRollsView MediatedPopupView { get; set; }
        [Inject]
        public IPlayerModel PlayerModel { get; set; }
        [Inject]
        public IResourcesModel ResourcesModel { get; set; }
        [Inject]
        public IMultiplierService MultiplierService { get; set; }
        [Inject]
        public RequestItemPurchaseSignal RequestItemPurchaseSignal { get; set; }
        [Inject]
        public PlayerDataChangedSignal PlayerDataChangedSignal { get; set; }
        [Inject]
        public PostSuccessfulItemPurchaseSignal PostSuccessfulItemPurchaseSignal { get; set; }
        [Inject]
        public PostFailedItemPurchaseSignal PostFailedItemPurchaseSignal { get; private set; }
        [Inject]
        public IOverlayManager LoadingOverlayManager { get; set; }        
        [Inject]
        public ShowPopupSignal ShowPopupSignal { get; set; }

        #region BaseReportingPopupMediator overrides

        protected override PopupType PopupType { get { return PopupType.OutOfRolls; } }
        protected override PopupView MediatedBasePopupView { get { return MediatedPopupView; } }

        #endregion

        #region BasePopupMediator overrides

        /// <summary>
        /// The show listener is added before the first configure, so each later show refills the
        /// texts with current values.
        /// </summary>
        protected override void OnInitialize()
        {
            MediatedPopupView.OnShow.AddListener(OnShowPopup);
            SetOutOfRollsConfigure();
        }

        /// <summary>
        /// Wires the close button and the background tap to the same reported close, wires the gem
        /// button to the purchase click, and fills the price and roll texts.
        /// </summary>
        private void SetOutOfRollsConfigure()
        {
            var popupConfig = new PopupConfig();

            popupConfig.SetOnClick(CLOSE_BUTTON_NAME, OnCloseButton);
            popupConfig.SetOnClick(BACKGROUND_NAME, OnCloseButton);
            popupConfig.SetOnClick(GEM_BUTTON_NAME, OnClick);
            ConfigurePopupVisuals();

            popupConfig.ApplyToPopup(MediatedPopupView);
        }

        /// <summary>
        /// Back reports a Closed action before the base handling, the same report the close button
        /// sends.
        /// </summary>
        protected override void OnBackClicked()
        {
            ReportClosed(PopupActionType.Closed);
            base.OnBackClicked();
        }

        #endregion

        private void OnCloseButton()
        {            
            CloseAndReport();
        }

        /// <summary>
        /// Shared close path: the Closed report goes out before the view closes. It is used by the
        /// close button, the null-context case, the out-of-gems branch and the energy check in
        /// Update.
        /// </summary>
        private void CloseAndReport()
        {
            ReportClosed(PopupActionType.Closed);
            MediatedPopupView.Close();
        }

        /// <summary>
        /// Reads the offered bundle from the view context and the current PremiumCurrency, and
        /// caches the bundle and the affordability flag for OnClick. It then shows either the
        /// normal or the greyed price and "only" texts. Example: a price of 20 with 15 gems sets
        /// _hasEnoughGems to false, so gemGreyedAmount and onlyGreyedText become visible; with 20
        /// gems the check 20 &lt;= 20 passes and the normal texts show.
        /// </summary>
        private void ConfigurePopupVisuals()
        {
            if (MediatedPopupView == null)
            {
                return;
            }

            // Skip configuration if coming from navigation, since there is no logic here needed
            if (MediatedPopupView.Context == null)
            {
                CloseAndReport();
                return;
            }

            var popupConfig = new PopupConfig();

            _offeredRollsItemsBundle = ((OutOfRollsPopupContext)MediatedPopupView.Context).RollsBundle;

            // Picks the single Energy item of the bundle. Its Amount becomes the roll label, so 50
            // shows as "+50".
            var offeredRollsItem = _offeredRollsItemsBundle.Items.SingleOrDefault(obj => obj.ItemType == PurchaseItemType.Energy);
            long offeredRolls = offeredRollsItem.Amount;

            int gemPrice = _offeredRollsItemsBundle.Price;
            int haveResourceAmount = ResourcesModel.PremiumCurrency;

            _hasEnoughGems = gemPrice <= haveResourceAmount;

            popupConfig.SetText(GEM_AMOUNT_NAME, gemPrice.ToString());
            popupConfig.SetText(GEM_GREYED_AMOUNT_NAME, gemPrice.ToString());
            popupConfig.SetText(ROLL_AMOUNT_NAME, "+" + offeredRolls);

            popupConfig.SetVisible(GEM_AMOUNT_NAME, _hasEnoughGems);
            popupConfig.SetVisible(GEM_GREYED_AMOUNT_NAME, !_hasEnoughGems);

            popupConfig.SetVisible(ONLY_TEXT_NAME, _hasEnoughGems);
            popupConfig.SetVisible(ONLY_GREYED_TEXT_NAME, !_hasEnoughGems);

            popupConfig.ApplyToPopup(MediatedPopupView);
        }

        // Buy rolls with gem
        private void OnClick()
        {
            // Branches on the flag cached by the last ConfigurePopupVisuals run, not on a fresh
            // balance read.
            if (_hasEnoughGems)
            {
                RequestItemPurchaseSignal.Dispatch(_offeredRollsItemsBundle, PurchaseItemSourceType.Popup);
               
                // Both listeners fire once, and each handler removes the other, so one purchase
                // result clears both subscriptions.
                PostSuccessfulItemPurchaseSignal.AddOnce(OnPostSuccessfulItemPurchaseSignal);
                PostFailedItemPurchaseSignal.AddOnce(OnPostFailItemPurchaseSignal);

                // The token stored here is the one both result handlers later pass to Hide.
                LoadingOverlayManager.Show(OverlayType.Transparent, out _loadingOverlayToken);
            }
            else
            {
                // Without enough gems, the popup closes first and then queues the out-of-gems
                // popup at critical priority, with an out-of-rolls trigger.
                CloseAndReport();

                ShowPopupSignal.Dispatch(new ShowPopupData(
                    PopupType.OutOfGems, 
                    PurchaseTriggerType.OutOfRolls,
                    PopupPriorityType.Critical));
            }
        }

        /// <summary>
        /// Runs on every show, so price visibility reflects the gem balance at that moment rather
        /// than at initialization.
        /// </summary>
        private void OnShowPopup(PopupView popupView)
        {
            ConfigurePopupVisuals();
        }

        #region private fields

        /// <summary>
        /// Affordability from the last visual configure; OnClick branches on it.
        /// </summary>
        private bool _hasEnoughGems;
        private ItemsBundle _offeredRollsItemsBundle;
        /// <summary>
        /// Handle returned by the overlay Show, needed to hide that same overlay.
        /// </summary>
        private string _loadingOverlayToken;
        #endregion

        #region Analytic Events

        /// <summary>
        /// Success path: records the bundle price as used resources and drops the pending failure
        /// listener. It then hides the overlay and dispatches PlayerDataChangedSignal.
        /// </summary>
        private void OnPostSuccessfulItemPurchaseSignal(ItemsBundle bundle, List<PurchasedItem> purchasedItemsList, int remainingPremiumCurrency, string transactionId)
        {
            ReportToAnalytics(bundle.Price);
            PostFailedItemPurchaseSignal.RemoveListener(OnPostFailItemPurchaseSignal);
            LoadingOverlayManager.Hide(_loadingOverlayToken);
            PlayerDataChangedSignal.Dispatch();
        }

        /// <summary>
        /// Failure path: hides the overlay and drops the pending success listener; nothing is
        /// recorded.
        /// </summary>
        private void OnPostFailItemPurchaseSignal(Response<ServerResponsePurchaseItem> unused)
        {
            LoadingOverlayManager.Hide(_loadingOverlayToken);
            PostSuccessfulItemPurchaseSignal.RemoveListener(OnPostSuccessfulItemPurchaseSignal);
        }

        /// <summary>
        /// Adds the spend only while an analytics session is active; outside a session it is not
        /// recorded.
        /// </summary>
        private void ReportToAnalytics(int priceInGems)
        {
            if (BKAnalyticsManager.IsInSession)
            {
                BKAnalyticsManager.SessionStatistics.AddUsedResources(new BKResource { PremiumCurrency = priceInGems });
            }
        }

        #endregion

        #region Fields management

        /// <summary>
        /// Each frame this refreshes the next-roll countdown. Once Energy is at least the current
        /// multiplier value (for example 3 energy with a multiplier of 3), the popup reports and
        /// closes itself.
        /// </summary>
        private void Update()
        {
            var remainingTimespan = PlayerModel.EnergyTimer.TimeToNextTick;
            UpdateNextRollLabel(MediatedBasePopupView, remainingTimespan, TIMER_TEXT_NAME);
            if (ResourcesModel.Energy >= MultiplierService.CurrentMultiplier.Multiplier)
            {
                CloseAndReport();
            }
        }

        /// <summary>
        /// Formats only the Minutes and Seconds parts with two digits, so 1 h 5 min 3 s shows as
        /// "05:03" and the hours are dropped.
        /// </summary>
        private void UpdateNextRollLabel(PopupView popup, TimeSpan remainingTimespan, string timeoutTextElementName)
        {
            var nextTimeoutText = string.Format("{0:D2}:{1:D2}", remainingTimespan.Minutes, remainingTimespan.Seconds);
            popup.GetElement(timeoutTextElementName).SetText(nextTimeoutText);
        }

        #endregion
    }
}
