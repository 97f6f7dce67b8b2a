/*
 * Runs a popup with two choices. The connect button reports FacebookConnect and dispatches
 * ConnectToFacebookSignal. The guest button reports GuestLogin and dispatches
 * LogoutToPreloaderSignal with a Device session type. Neither handler closes the view itself.
 */
using BoardKings.External.Facebook.Signals;
using BoardKings.Game;
using BoardKings.Game.Signals;
using BoardKings.Utils;
using MideRel.Logs;
using BoardKings.Navigation;
using strange.extensions.promise.api;
using System;
using Object = UnityEngine.Object;

namespace BoardKings.GUI.Popup
{
    public class PopupPermissionMediator : BaseReportingPopupMediator
    {
        #region constants
        private const string CONNECT_BUTTON_NAME = "connectButton";
        private const string GUEST_BUTTON_NAME = "guestButton";

        #endregion

        #region Inject

        [Inject]
        public PopupPermissionView PermissionView { get; private set; }

        [Inject]
        public ConnectToFacebookSignal ConnectToFacebookSignal { get; set; }

        [Inject]
        public LogoutToPreloaderSignal LogoutToPreloaderSignal { get; set; }

        #endregion

        #region BaseReportingPopupMediator overrides

        protected override PopupType PopupType { get { return PopupType.PermissionNeeded; } }

        protected override PopupView MediatedBasePopupView { get { return PermissionView; } }

        #endregion

        #region BasePopupMediator overrides

        protected override void OnInitialize()
        {
            PopupConfig popupConfig = new PopupConfig();

            popupConfig.SetOnClick(CONNECT_BUTTON_NAME, OnConnectClicked);
            popupConfig.SetOnClick(GUEST_BUTTON_NAME, ReconnectAsGuest);
            popupConfig.ApplyToPopup(PermissionView);
        }

        #endregion
       
        /// <summary>
        /// The close report carries the chosen action and is sent before the signal is dispatched.
        /// </summary>
        private void OnConnectClicked()
        {
            ReportClosed(PopupActionType.FacebookConnect);

            ConnectToFacebookSignal.Dispatch();
        }

        /// <summary>
        /// Requests a logout to the preloader with SessionType set to Device, after reporting the
        /// guest choice.
        /// </summary>
        private void ReconnectAsGuest()
        {
            ReportClosed(PopupActionType.GuestLogin);

            var signalData = new LogoutToPreloaderData
            {
                SessionType = BKSessionType.Device
            };

            LogoutToPreloaderSignal.Dispatch(signalData);
        }
    }
}
