/*
 * Confirm-popup mediator that adds a gem price text on top of the shared confirm flow in
 * BasePopupConfirmMediator.
 */
using BoardKings.Utils;

namespace BoardKings.GUI.Popup
{
    public class PopupConfirmMediator : BasePopupConfirmMediator
    {
        private const string CONFIRM_POPUP_GEM_PRICE_TEXT_NAME = "GemPriceText";
        private const string LOGGER_PREFIX = "Popup Confirm";

        [Inject]
        public PopupConfirmView PopupConfirmView { get; set; }

        protected override PopupView MediatedBasePopupView
        {
            get { return PopupConfirmView; }
        }

        protected override PopupType PopupType
        {
            get { return PopupType.Confirm; }
        }

        protected override string LoggerPrefix
        {
            get { return LOGGER_PREFIX; }
        }

        protected override void ApplyPopupContext(ConfirmPurchasePopupContext confirmContext, PopupConfig popupConfig)
        {
            // The base settings are recorded first; since SetText keeps the last value, this text
            // wins on the same element name.
            base.ApplyPopupContext(confirmContext, popupConfig);

            // Only takes effect if the view has an element named GemPriceText.
            popupConfig.SetText(CONFIRM_POPUP_GEM_PRICE_TEXT_NAME, StringFormattingUtils.GetCommaCurrency(confirmContext.ConfirmPopupGemPrice));
        }
    }
}
