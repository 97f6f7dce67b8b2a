/*
 * Forwards the embedded rewards dialog's before-connect signal as this view's own
 * BeforeConnectingToFacebookSignal, so the mediator can listen without reaching into the dialog.
 * The listener is added in Start and removed in OnDestroy, keeping the subscription tied to this
 * view's lifetime.
 */
using strange.extensions.signal.impl;

using BoardKings.GUI.FacebookRewardsComponent;

using UnityEngine;

namespace BoardKings.GUI.Popup
{
    public class PopupFacebookConnectView : PopupView
    {

        [SerializeField]
        private FacebookRewardsDialog _facebookRewardsDialog;

        public Signal BeforeConnectingToFacebookSignal = new Signal();

        protected override void Start()
        {
            base.Start();

            _facebookRewardsDialog.BeforeConnectingToFacebookSignal.AddListener(OnBeforeReconnectToFacebookSignal);
        }

        private void OnBeforeReconnectToFacebookSignal()
        {
            BeforeConnectingToFacebookSignal.Dispatch();   
        }

        protected override void OnDestroy()
        {
            _facebookRewardsDialog.BeforeConnectingToFacebookSignal.RemoveListener(OnBeforeReconnectToFacebookSignal);

            base.OnDestroy();
        }
    }
}
