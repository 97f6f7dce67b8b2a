/*
 * Closes the welcome popup from its OK button, its close button or the back key; each of these
 * reports Closed before the view closes.
 */
namespace BoardKings.GUI.Popup
{
    /// <summary>
    /// Greets the player; any button or back closes it.
    /// </summary>
    public class PopupWelcomeMediator : BaseReportingPopupMediator
    {
        /// <summary>
        /// These names are matched by PopupConfig against the names of the view's PopupElementView
        /// children.
        /// </summary>
        private const string OK_BUTTON_NAME = "okButton";
        private const string CLOSE_BUTTON_NAME = "closeButton";

        [Inject]
        public PopupWelcomeView MediatedPopupView { get; private set; }

        protected override PopupType PopupType { get { return PopupType.Welcome; } }

        protected override PopupView MediatedBasePopupView { get { return MediatedPopupView; } }

        protected override void OnInitialize()
        {
            var popupConfig = new PopupConfig();
            popupConfig.SetOnClick(OK_BUTTON_NAME, OnClose);
            popupConfig.SetOnClick(CLOSE_BUTTON_NAME, OnClose);
            popupConfig.ApplyToPopup(MediatedPopupView);
        }

        protected override void OnBackClicked()
        {
            OnClose();
        }

        /// <summary>
        /// Every dismissal, back included, is reported as Closed and never as Cancel.
        /// </summary>
        private void OnClose()
        {
            ReportClosed(PopupActionType.Closed);
            MediatedPopupView.Close();
        }
    }
}
