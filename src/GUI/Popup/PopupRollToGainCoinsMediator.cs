namespace BoardKings.GUI.Popup
{
    /// <summary>
    /// Out of coins while the shop has nothing to offer: tells the player to roll for more coins; any button closes it.
    /// </summary>
    public class PopupRollToGainCoinsMediator : BaseReportingPopupMediator
    {
        private const string ROLL_BUTTON_NAME = "rollButton";
        private const string CLOSE_BUTTON_NAME = "closeButton";
        private const string BACKGROUND_NAME = "background";

        [Inject]
        public PopupRollToGainCoinsView MediatedPopupView { get; private set; }

        protected override PopupType PopupType { get { return PopupType.OutOfCoins; } }

        protected override PopupView MediatedBasePopupView { get { return MediatedPopupView; } }

        protected override void OnInitialize()
        {
            var popupConfig = new PopupConfig();
            popupConfig.SetOnClick(ROLL_BUTTON_NAME, () => ReportClosed(PopupActionType.Closed));
            popupConfig.SetClickToClose(ROLL_BUTTON_NAME);
            popupConfig.SetOnClick(CLOSE_BUTTON_NAME, () => ReportClosed(PopupActionType.Cancel));
            popupConfig.SetClickToClose(CLOSE_BUTTON_NAME);
            popupConfig.SetClickToClose(BACKGROUND_NAME);
            popupConfig.ApplyToPopup(MediatedPopupView);
        }
    }
}
