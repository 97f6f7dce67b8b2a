/*
 * Drives a two-button confirm popup from a ConfirmPurchasePopupContext. OnInitialize wires the
 * confirm and cancel buttons. OnPopupShown reads the context from the shown popup, sets the main
 * text and registers a close callback that clears the context. Confirm and cancel each send an
 * optional analytics event, answer the context's promise with true or false and close the popup;
 * the back button counts as cancel. Subclasses supply the logger prefix and may override these
 * steps.
 */
namespace BoardKings.GUI.Popup
{
    using Analytics;
    using Analytics.Events;
    using MideRel.Logs;
    using MideRel.Extensions;
    using BoardKings.Logs;

    public abstract class BasePopupConfirmMediator : BasePopupMediator
    {
        private const string CONFIRM_BUTTON_NAME = "ConfirmButtonGem";
        private const string CANCEL_BUTTON_NAME = "CancelButton";
        private const string CONFIRM_POPUP_MAIN_TEXT_NAME = "ConfirmPopupMainText";
        private const string CONFIRM_POPUP_MAIN_DEFAULT_VALUE = "Are you sure ?";

        [Inject]
        public IBKLoggingService BKLoggingService { get; set; }

        [Inject]
        public IBKAnalyticsManager BKAnalyticsManager { get; private set; }

        protected ConfirmPurchasePopupContext ConfirmPurchasePopupContext { get; private set; }

        // The name for the Logger
        protected abstract string LoggerPrefix { get; }

        /// <summary>
        /// Created in OnInitialize and used for the missing-context error.
        /// </summary>
        private IJellyLogger _logger;

        protected override void OnInitialize()
        {
            _logger = BKLoggingService.GetLogger(LoggerPrefix);

            PopupConfig popupConfig = new PopupConfig();
            popupConfig.SetOnClick(CONFIRM_BUTTON_NAME, OnConfirm);
            popupConfig.SetOnClick(CANCEL_BUTTON_NAME, OnCancel);

            // We apply it now to make sure all popup items are set, we need this when we use popup.Content.Button for example!
            popupConfig.ApplyToPopup(MediatedBasePopupView);
        }
        
        protected override void OnBackClicked()
        {
            OnCancel();
        }

        protected virtual void OnConfirm()
        {
            SendConfirmPopupAnalytics(true);

            ConfirmPurchasePopupContext.ConfirmPromise.Dispatch(true);

            MediatedBasePopupView.Close();
        }

        protected virtual void OnCancel()
        {
            SendConfirmPopupAnalytics(false);

            ConfirmPurchasePopupContext.ConfirmPromise.Dispatch(false);

            MediatedBasePopupView.Close();
        }

        private void OnShowClose()
        {
            ConfirmPurchasePopupContext = null;
        }

        protected override void OnPopupShown(PopupView source)
        {
            // The as cast yields null for a missing context or one of another type; in that case
            // no text is applied and no close callback is registered.
            ConfirmPurchasePopupContext = source.Context as ConfirmPurchasePopupContext;
            if (ConfirmPurchasePopupContext == null)
            {
                _logger.Log(LoggerPrefix + " error: no ConfirmPopupContext given", LogLevelType.Error);
                return;
            }

            PopupConfig popupConfig = new PopupConfig();
            ApplyPopupContext(ConfirmPurchasePopupContext, popupConfig);

            // Clearing the context on close keeps a later show from reusing the previous popup's
            // context.
            MediatedBasePopupView.RegisterOnClose(OnShowClose);
            popupConfig.ApplyToPopup(source);
        }

        protected virtual void SendConfirmPopupAnalytics(bool isConfirmed)
        {
            // No event is sent without a context or an analytics name; an empty name means the
            // popup is not tracked.
            if (ConfirmPurchasePopupContext != null && !ConfirmPurchasePopupContext.ConfirmPopupAnalyticsName.IsNullOrEmpty())
            {
                BKAnalyticsManager.SendSessionEvent(new BKAnalyticsEventConfirm(ConfirmPurchasePopupContext.ConfirmPopupAnalyticsName, isConfirmed));
            }
        }

        protected virtual void ApplyPopupContext(ConfirmPurchasePopupContext confirmContext, PopupConfig popupConfig)
        {
            // A null or empty main text falls back to the default question.
            if (confirmContext.ConfirmPopupMainText.IsNullOrEmpty())
            {
                popupConfig.SetText(CONFIRM_POPUP_MAIN_TEXT_NAME, CONFIRM_POPUP_MAIN_DEFAULT_VALUE);
            }
            else
            {
                popupConfig.SetText(CONFIRM_POPUP_MAIN_TEXT_NAME, confirmContext.ConfirmPopupMainText);
            }
        }
    }
}
