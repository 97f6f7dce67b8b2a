namespace BoardKings.GUI.Popup
{
    /// <summary>
    /// Asks the player to confirm paying to revert a landmark; the answer goes to the context's promise.
    /// </summary>
    public class PopupRevertLandmarkMediator : BasePopupConfirmMediator
    {
        private const string LOGGER_PREFIX = "RevertLandmark Popup";

        [Inject]
        public PopupRevertLandmarkView PopupView { get; set; }

        protected override PopupView MediatedBasePopupView
        {
            get { return PopupView; }
        }

        protected override PopupType PopupType
        {
            get { return PopupType.RevertLandmark; }
        }

        protected override string LoggerPrefix
        {
            get { return LOGGER_PREFIX; }
        }
    }
}
