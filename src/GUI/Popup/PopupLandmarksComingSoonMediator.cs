/*
 * Mediates the landmarks coming-soon popup. On initialization it builds one PopupConfig in which
 * the ok button, the close button and the background each close the popup. When the landmark
 * service reports a next cap score, the config also writes that score into the named text element.
 * The config is then applied to the injected view.
 */
using BoardKings.Landmarks;
using BoardKings.Player;

namespace BoardKings.GUI.Popup
{
    public class PopupLandmarksComingSoonMediator : BasePopupMediator
    {
        private const string OK_BUTTON_NAME                   = "okButton";
        private const string CLOSE_BUTTON_NAME                = "closeButton";
        private const string BACKGROUND_NAME                  = "background";
        private const string AMOUNT_OF_BUNNIES_TO_UNLOCK_TEXT = "AmountOfBunniesToUnlock";

        [Inject] public PopupLandmarksComingSoonView PopupLandmarksComingSoonView { get; private set; }

        [Inject] public ILandmarkService LandmarkService { get; private set; }

        [Inject] public IPlayerModel PlayerModel { get; private set; }

        protected override PopupType PopupType => PopupType.LandmarksComingSoon;

        protected override PopupView MediatedBasePopupView => PopupLandmarksComingSoonView;

        protected override void OnInitialize()
        {
            PopupConfig popupConfig = new PopupConfig();
            popupConfig.SetClickToClose(OK_BUTTON_NAME);
            popupConfig.SetClickToClose(CLOSE_BUTTON_NAME);
            popupConfig.SetClickToClose(BACKGROUND_NAME);
            
            // When NextLandmarksCapScore is null, SetText is not called, so the text element keeps
            // whatever its prefab already shows.
            if (LandmarkService.NextLandmarksCapScore != null)
            {
                popupConfig.SetText(AMOUNT_OF_BUNNIES_TO_UNLOCK_TEXT, LandmarkService.NextLandmarksCapScore.ToString());
            }
            
            popupConfig.ApplyToPopup(PopupLandmarksComingSoonView);
        }
    }
}
