/*
 * Handles the connection time-out popup. A button click retries only when no requests are queued
 * and no request has succeeded since the popup was enabled. In that case the popup closes under a
 * transparent overlay and a full update is requested, and the overlay is hidden whether the update
 * succeeds or fails. Otherwise the popup simply closes. The success flag is reset and the listener
 * added on enable, and the listener is removed on disable.
 */
using BoardKings.Game;
using BoardKings.Game.Communication;
using BoardKings.GUI.Overlay;
using BoardKings.Utils;
using RSG;
using strange.extensions.context.api;
using strange.extensions.mediation.impl;

namespace BoardKings.GUI.Popup
{
    public class PopupConnectionTimeOutMediator : BaseReportingPopupMediator
    {
        /// <summary>
        /// Filled by OverlayManager.Show and needed to hide that same overlay later.
        /// </summary>
        private string _overlayToken;
        /// <summary>
        /// Becomes true once any request succeeds after the last OnEnabled.
        /// </summary>
        private bool _onRequestSucceeded;

        [Inject]
        public PopupConnectionTimeOutView PopupConnectionTimeOutView { get; private set; }

        [Inject]
        public IGameServerMediatorService GameServerMediator { get; private set; }

        [Inject]
        public IOverlayManager OverlayManager { get; private set; }

        [Inject]
        public IConnectivityService ConnectivityService { get; private set; }

        protected override PopupType PopupType
        {
            get { return PopupType.ConnectionTimeOut; }
        }

        protected override PopupView MediatedBasePopupView
        {
            get { return PopupConnectionTimeOutView; }
        }

        // overriden from BasePopupMediator
        protected override void OnButtonClicked()
        {
            base.OnButtonClicked();
            
            // For example, an empty queue with no success since showing triggers a retry; a queued
            // request or a recent success just closes the popup.
            if (!GameServerMediator.HasRequestsInQueue && !_onRequestSucceeded)
            {
                CloseAndDisplayWaitingOverlay();

                RequestFullUpdate();
            }
            else
            {
                MediatedBasePopupView.Close();
            }
        }

        public override void OnEnabled()
        {
            base.OnEnabled();
            // The flag is reset before subscribing, so a success from an earlier showing does not
            // count for this one.
            _onRequestSucceeded = false;
            ConnectivityService.RequestSucceededSignal.AddListener(OnRequestSucceeded);
        }

        public override void OnDisabled()
        {
            base.OnDisabled();
            ConnectivityService.RequestSucceededSignal.RemoveListener(OnRequestSucceeded);
        }

        private void OnRequestSucceeded()
        {
            _onRequestSucceeded = true;
        }

        private void RequestFullUpdate()
        {
            // Both outcomes only hide the overlay; a failure is not reported any further here.
            GameServerMediator.RequestFullUpdate()
                .Then((response) => {
                    HideOverlay();
                })
                .Catch((ex) => {
                    HideOverlay();
                });
        }

        private void CloseAndDisplayWaitingOverlay()
        {
            // The overlay is shown before the popup closes, so the screen stays covered while the
            // update runs.
            OverlayManager.Show(OverlayType.Transparent, out _overlayToken, null, true);
            MediatedBasePopupView.Close();
        }

        private void HideOverlay()
        {
            OverlayManager.Hide(_overlayToken);
        }
    }
}
