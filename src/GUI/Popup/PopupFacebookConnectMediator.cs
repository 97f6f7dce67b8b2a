/*
 * Runs the Facebook connect popup: the close button and the background close it, and the view's
 * before-connect signal ends the dialog. Closing the popup and starting a Facebook connection both
 * go through CloseDialog, which detaches the connect listener and reports the popup as Closed.
 */
using BoardKings.Player;
using BoardKings.Services;

namespace BoardKings.GUI.Popup
{
    public class PopupFacebookConnectMediator : BaseReportingPopupMediator
    {
        private const string CLOSE_BUTTON_NAME = "closeButton";
        private const string BACKGROUND_NAME = "background";

        [Inject]
        public PopupFacebookConnectView MediatedPopupView { get; set; }

        protected override PopupType PopupType
        {
            get { return PopupType.FacebookConnect; }
        }

        protected override PopupView MediatedBasePopupView
        {
            get { return MediatedPopupView; }
        }

        protected override void OnInitialize()
        {
            PopupConfig popupConfig = new PopupConfig();
            popupConfig.SetClickToClose(CLOSE_BUTTON_NAME);
            popupConfig.SetClickToClose(BACKGROUND_NAME);
            popupConfig.ApplyToPopup(MediatedPopupView);

            MediatedPopupView.BeforeConnectingToFacebookSignal.AddListener(OnFacebookRewardsConnect);
        }

        protected override void OnPopupShown(PopupView source)
        {            
            // Registered before the base handling of the shown popup runs.
            MediatedBasePopupView.RegisterOnClose(CloseDialog);

            base.OnPopupShown(source);
        }

        private void OnFacebookRewardsConnect()
        {
            CloseDialog();
        }

        private void CloseDialog()
        {
            // Removing the listener stops a later connect signal from reaching CloseDialog again.
            MediatedPopupView.BeforeConnectingToFacebookSignal.RemoveListener(OnFacebookRewardsConnect);

            ReportClosed(PopupActionType.Closed);
        }
    }
}
