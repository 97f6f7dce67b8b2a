/*
 * Handles a failed Facebook connection by offering a retry or a switch to guest play. Each button
 * first reports which action closed the popup. It then either dispatches ConnectToFacebookSignal
 * or asks to return to the preloader with a device session. Both buttons also close the popup, and
 * all wiring happens once through PopupConfig when the mediator initializes.
 */
using strange.extensions.mediation.impl;

using BoardKings.Game;
using BoardKings.Game.Signals;
using BoardKings.External.Facebook.Signals;

namespace BoardKings.GUI.Popup
{
    public class PopupCantConnectFacebookMediator : BaseReportingPopupMediator
    {
        private const string CONNECT_BUTTON_NAME = "connectButton";
        private const string GUEST_BUTTON_NAME = "guestButton";

        [Inject]
        public PopupCantConnectFacebookView MediatedPopupView { get; set; }

        [Inject]
        public ConnectToFacebookSignal ConnectToFacebookSignal { get; set; }

        [Inject]
        public LogoutToPreloaderSignal LogoutToPreloaderSignal { get; set; }

        protected override PopupType PopupType
        {
            get { return PopupType.CantConnectFacebook; }
        }

        protected override PopupView MediatedBasePopupView
        {
            get { return MediatedPopupView; }
        }

        protected override void OnInitialize()
        {
            var popupConfig = new PopupConfig();
            popupConfig.SetOnClick(CONNECT_BUTTON_NAME, OnConnectClicked);
            popupConfig.SetOnClick(GUEST_BUTTON_NAME, ReconnectAsGuest);

            // Whatever the order of these calls, ApplyToElement registers the close before each
            // button's own callback.
            popupConfig.SetClickToClose(GUEST_BUTTON_NAME);
            popupConfig.SetClickToClose(CONNECT_BUTTON_NAME);

            popupConfig.ApplyToPopup(MediatedPopupView);
        }

        // private methods
        private void OnConnectClicked()
        {
            ReportClosed(PopupActionType.FacebookConnect);
            ConnectToFacebookSignal.Dispatch();
        }

        private void ReconnectAsGuest()
        {
            ReportClosed(PopupActionType.GuestLogin);
            // Returns to the preloader with the Device session type instead of retrying Facebook.
            var logoutData = new LogoutToPreloaderData()
            {
                SessionType = BKSessionType.Device
            };

            LogoutToPreloaderSignal.Dispatch(logoutData);
        }
    }
}
