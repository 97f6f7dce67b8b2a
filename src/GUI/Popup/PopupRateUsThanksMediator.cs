/*
 * Routes the close button, the OK button, the background and the back key to one handler. That
 * handler closes the view first and then resolves the promise carried by the RateUsData context,
 * so whatever asked for the rating can go on once the player dismisses this popup.
 */
using BoardKings.Building;

namespace BoardKings.GUI.Popup
{
    /// <summary>
    /// Thanks the player for a good rating; closing it in any way resolves the rating's callback promise.
    /// </summary>
    public class PopupRateUsThanksMediator : BasePopupMediator
    {
        private const string CLOSE_BUTTON_NAME = "closeButton";
        private const string OK_BUTTON_NAME = "okButton";
        private const string BACKGROUND_NAME = "background";

        [Inject]
        public PopupRateUsThanksView MediatedView { get; private set; }

        protected override PopupType PopupType { get { return PopupType.RateUsThanks; } }

        protected override PopupView MediatedBasePopupView { get { return MediatedView; } }

        protected override void OnInitialize()
        {
            var popupConfig = new PopupConfig();
            popupConfig.SetOnClick(CLOSE_BUTTON_NAME, CloseRateUsThanks);
            popupConfig.SetOnClick(OK_BUTTON_NAME, CloseRateUsThanks);
            popupConfig.SetOnClick(BACKGROUND_NAME, CloseRateUsThanks);
            popupConfig.ApplyToPopup(MediatedView);
        }

        protected override void OnBackClicked()
        {
            CloseRateUsThanks();
        }

        private void CloseRateUsThanks()
        {
            // The context is read before the view closes. If it is not RateUsData, or it carries
            // no promise, the popup only closes and nothing is resolved.
            var rateUsData = MediatedView.Context as RateUsData;
            MediatedView.Close();
            if (rateUsData != null && rateUsData.CallbackPromise != null)
            {
                rateUsData.CallbackPromise.Resolve();
            }
        }
    }
}
