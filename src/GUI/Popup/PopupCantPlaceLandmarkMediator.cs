/*
 * Explains why a landmark cannot be placed. The reason arrives as the popup context, and when the
 * popup is shown the view turns it into icons and text. The confirm button, a background tap and
 * the back action all close the popup the same way.
 */
using System;
using BoardKings.GUI.Popup;
using BoardKings.Landmarks;
using strange.extensions.context.api;
using strange.extensions.mediation.impl;
using UnityEngine;
using Object = UnityEngine.Object;

namespace BoardKings.GUI.Popup
{
    public class PopupCantPlaceLandmarkMediator : BasePopupMediator
    {
        private const string CONFIRM_BUTTON_NAME = "ConfirmButton";
        private const string BACKGROUND_NAME = "background";

        [Inject]
        public PopupCantPlaceLandmarkView PopupView { get; set; }


        protected override PopupView MediatedBasePopupView
        {
            get { return PopupView; }
        }

        protected override PopupType PopupType
        {
            get { return PopupType.CantPlaceLandmark; }
        }
        
        protected override void OnInitialize()
        {
            var popupConfig = new PopupConfig();
            popupConfig.SetOnClick(CONFIRM_BUTTON_NAME, OnConfirm);
            // A tap on the background element closes the popup just like the confirm button.
            popupConfig.SetOnClick(BACKGROUND_NAME, OnConfirm);
            popupConfig.ApplyToPopup(MediatedBasePopupView);
        }

        /// <summary>
        /// The back action is routed to the same close as the buttons.
        /// </summary>
        protected override void OnBackClicked()
        {
            OnConfirm();
        }

        private void OnConfirm()
        {
            MediatedBasePopupView.Close();
        }

        protected override void OnPopupShown(PopupView source)
        {
            // A context of any other type leaves the view's icons and texts as they were last set.
            if (source.Context != null && source.Context is CantPlaceLandmarkReasonType)
            {
                var context = (CantPlaceLandmarkReasonType) source.Context;
                PopupView.SetText(context);
            }
        }
    }
}
