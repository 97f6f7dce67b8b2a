/*
 * Shows an error popup whose only action is retry. Both retry and back report Closed, close the
 * view and then dispatch ReconnectSignal. On each show, the error-code text is formatted from the
 * view's context object.
 */
using BoardKings.Game.Signals;

namespace BoardKings.GUI.Popup
{
    /// <summary>
    /// Tells the player something went wrong, with the error code the context carries, and reconnects when dismissed.
    /// </summary>
    public class PopupSomethingWrongMediator : BaseReportingPopupMediator
    {
        private const string RETRY_BUTTON_NAME = "retryButton";
        private const string ERROR_CODE_TEXT_NAME = "errorCodeText";
        private const string ERROR_CODE_FORMAT = "Error code: {0}";

        [Inject]
        public PopupSomethingWrongView MediatedPopupView { get; private set; }

        [Inject]
        public ReconnectSignal ReconnectSignal { get; private set; }

        protected override PopupType PopupType { get { return PopupType.SomethingWrong; } }

        protected override PopupView MediatedBasePopupView { get { return MediatedPopupView; } }

        protected override void OnInitialize()
        {
            var popupConfig = new PopupConfig();
            popupConfig.SetOnClick(RETRY_BUTTON_NAME, OnRetry);
            popupConfig.ApplyToPopup(MediatedPopupView);
        }

        protected override void OnPopupShown(PopupView source)
        {
            base.OnPopupShown(source);
            var errorCodeElement = source.GetElement(ERROR_CODE_TEXT_NAME);
            // A layout without the error-code element skips this step. With a null context the
            // text is hidden, though it is still set to the format with an empty value.
            if (errorCodeElement != null)
            {
                errorCodeElement.SetVisible(source.Context != null);
                errorCodeElement.SetText(string.Format(ERROR_CODE_FORMAT, source.Context));
            }
        }

        protected override void OnBackClicked()
        {
            OnRetry();
        }

        private void OnRetry()
        {
            // Reporting comes before Close, and the reconnect is dispatched last, after the popup
            // is already hidden.
            ReportClosed(PopupActionType.Closed);
            MediatedPopupView.Close();
            ReconnectSignal.Dispatch();
        }
    }
}
