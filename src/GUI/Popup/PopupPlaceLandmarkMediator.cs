/*
 * Runs a yes/no confirmation popup whose ConfirmPopupContext supplies a promise. Confirm
 * dispatches true on it, while cancel, a background tap or back dispatch false, and each then
 * closes the view. OnPopupShown captures the context and registers a close callback that clears
 * it, so the click handlers rely on the popup having been shown with a valid context.
 */
using MideRel.Logs;
using UnityEngine;
using UnityEngine.UI;

namespace BoardKings.GUI.Popup
{
    public class PopupPlaceLandmarkMediator : BasePopupMediator
    {
        #region constants

        private const string CONFIRM_BUTTON_NAME = "ConfirmButton";
        private const string CANCEL_BUTTON_NAME = "CancelButton";
        private const string BACKGROUND_NAME = "background";

        #endregion

        #region Inject

        [Inject]
        public PopupPlaceLandmarkView PopupView { get; set; }

        #endregion

        #region private fields

        /// <summary>
        /// Set when the popup is shown and reset to null when it closes.
        /// </summary>
        private ConfirmPopupContext _confirmPopupContext;

        #endregion

        #region BasePopupMediator overrides

        protected override PopupView MediatedBasePopupView { get { return PopupView; } }
        protected override PopupType PopupType { get { return PopupType.PlaceLandmark; } }

        protected override void OnInitialize()
        {
            var popupConfig = new PopupConfig();

            popupConfig.SetOnClick(CONFIRM_BUTTON_NAME, OnConfirm);
            popupConfig.SetOnClick(CANCEL_BUTTON_NAME, OnCancel);
            popupConfig.SetOnClick(BACKGROUND_NAME, OnCancel);

            popupConfig.ApplyToPopup(MediatedBasePopupView);
        }

        /// <summary>
        /// Back is treated as cancel, so the promise receives false on this path.
        /// </summary>
        protected override void OnBackClicked()
        {
            OnCancel();
        }

        #endregion

        #region private methods

        private void OnConfirm()
        {
            _confirmPopupContext.ConfirmPromise.Dispatch(true);

            MediatedBasePopupView.Close();
        }

        private void OnCancel()
        {
            _confirmPopupContext.ConfirmPromise.Dispatch(false);

            MediatedBasePopupView.Close();
        }

        private void OnClose()
        {
            _confirmPopupContext = null;
        }

        #endregion

        /// <summary>
        /// A missing or wrongly typed context only logs an error, and the close callback is then
        /// not registered.
        /// </summary>
        protected override void OnPopupShown(PopupView source)
        {
            _confirmPopupContext = source.Context as ConfirmPopupContext;
            if (_confirmPopupContext == null)
            {
                JalsaVio.Log("PlaceLandmark popup error: ConfirmPopupContext is null", LogLevelType.Error);

                return;
            }

            PopupView.RegisterOnClose(OnClose);
        }
    }
}
