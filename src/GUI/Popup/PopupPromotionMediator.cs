/*
 * Runs the promotion popup. After the view builds its buttons, it dispatches
 * OnPromotionPopupViewReady; the handler here stores the PromotionWrapper, sends an open-promotion
 * analytics event and binds each button name to its PromotionButton data. Every click, including
 * background and back, goes through ButtonClicked, which either just closes or navigates with the
 * bundle or redirect URL before closing. Closing disposes the promotion textures unless they
 * should be kept, then sends a close analytics event.
 */
using BoardKings.Analytics;
using BoardKings.Analytics.Events;
using BoardKings.Navigation;
using BoardKings.Promotion;
using BoardKings.Utils;
using UnityEngine;
using MideRel.Logs;
using BoardKings.LoginSettings;
using Utils.GUI;

namespace BoardKings.GUI.Popup
{
    public class PopupPromotionMediator : BasePopupMediator
    {
        #region constants

        private const string BACKGROUND_NAME = "background";
        #endregion

        #region Inject

        [Inject]
        public PopupPromotionView PopupPromotionView { get; private set; }

        [Inject]
        public IBKAnalyticsManager BKAnalyticsManager { get; private set; }

        [Inject]
        public INavigationService NavigationService { get; private set; }

        [Inject]
        public ICanvasScreenManager CanvasScreenManager { get; private set; }
        #endregion

        #region private fields
        private PromotionWrapper _promotionWrapper;
        #endregion

        #region BasePopupMediator overrides

        protected override PopupType PopupType { get { return PopupType.Promotion; } }

        protected override PopupView MediatedBasePopupView { get { return PopupPromotionView; } }

        protected override void OnInitialize()
        {
            PopupPromotionView.OnPromotionPopupViewReady.AddListener(OnPopupOpen);
            PopupConfig popupConfig = new PopupConfig();

            popupConfig.SetOnClick(BACKGROUND_NAME, OnCloseClicked);
            popupConfig.ApplyToPopup(PopupPromotionView);
            // The content scale is set once at initialization from the canvas screen manager.
            PopupPromotionView.AdjustUIToScreenSize(CanvasScreenManager);
        }

        protected override void OnBackClicked()
        {
            OnCloseClicked();
            base.OnBackClicked();
        }

        #endregion
        
        /// <summary>
        /// Background taps go through ButtonClicked as a synthetic button with the ClosePopup
        /// action, so they share its close and analytics path.
        /// </summary>
        private void OnCloseClicked()
        {
            var closePromotionButton = new PromotionButton()
            {
                PopupAction = NavigationActionType.ClosePopup,
            };

            ButtonClicked(closePromotionButton);
        }

        private void OnPopupOpen(PromotionWrapper promotionWrapper)
        {
            _promotionWrapper = promotionWrapper;

            var analyticEvent = new BKAnalyticsEventOpenPromotion(_promotionWrapper.Data.PromoPopupID, _promotionWrapper.TriggerBy, _promotionWrapper.Data.PromoDescription);
            BKAnalyticsManager.SendSessionEvent(analyticEvent);

            AddButtonsFunctionality();
        }

        private void AddButtonsFunctionality()
        {
            var buttonImages = _promotionWrapper.ButtonImages;
            var configManager = new PopupConfig();
            // Image and data arrays are paired by index, so Data.Buttons needs at least as many
            // entries as ButtonImages. buttonData is declared inside the loop, so each lambda
            // captures its own entry.
            for (int i = 0; i < buttonImages.Length; i++)
            {                
                var buttonData = _promotionWrapper.Data.Buttons[i];                
                configManager.SetOnClick(buttonImages[i].ButtonName, () => ButtonClicked(buttonData));
            }
            configManager.ApplyToPopup(PopupPromotionView);
        }

        /// <summary>
        /// Decision order: NoButton does nothing. For a popup opened from a navigation button,
        /// ClosePopup and Promotion just close. Purchase actions navigate with the item bundle, and
        /// every other action navigates with the button's redirect URL; then the popup closes.
        /// Example: a ClosePopup click when TriggerBy is not NavigationBtn still calls Navigate
        /// with the redirect URL before closing.
        /// </summary>
        private void ButtonClicked(PromotionButton promotionButton)
        {
            if (promotionButton.PopupAction == NavigationActionType.NoButton)
            {
                return;
            }

            var promotionalPopupAction = promotionButton.PopupAction;

            if (_promotionWrapper.TriggerBy == PromotionTriggerByType.NavigationBtn &&
                (promotionalPopupAction == NavigationActionType.ClosePopup
                || promotionalPopupAction == NavigationActionType.Promotion))
            {
                ClosePopup(promotionalPopupAction);
                return;
            }

            if (promotionalPopupAction == NavigationActionType.InAppPurchase ||
                promotionalPopupAction == NavigationActionType.ItemBundlePurchase)
            {
                NavigationService.Navigate(promotionalPopupAction, NavigationSourceType.Promotion, _promotionWrapper.Data.ItemBundle);
            }
            else
            {
                NavigationService.Navigate(promotionalPopupAction, NavigationSourceType.Promotion, promotionButton.ButtonRedirectURL);
            }

            ClosePopup(promotionalPopupAction);
        }

        /// <summary>
        /// Textures survive when the service's current navigation offer has the Promotion action or
        /// the wrapper is reusable; otherwise they are destroyed before the view closes. The
        /// nullable action is passed into the close analytics event.
        /// </summary>
        private void ClosePopup(NavigationActionType? promotionalPopupAction)
        {
            bool keepAssets = (NavigationService.NavigationOffer != null && NavigationService.NavigationOffer.NavigationAction == NavigationActionType.Promotion) || _promotionWrapper.IsReusable;

            if (!keepAssets)
            {
                PopupPromotionView.DisposeAssets();
            }

            PopupPromotionView.Close();

            var analyticEvent = new BKAnalyticsEventClosePromotion(promotionalPopupAction, _promotionWrapper.Data.PromoPopupID, _promotionWrapper.TriggerBy, _promotionWrapper.Data.PromoDescription);
            BKAnalyticsManager.SendSessionEvent(analyticEvent);
        }
    }
}
