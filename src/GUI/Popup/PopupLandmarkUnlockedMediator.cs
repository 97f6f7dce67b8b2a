/*
 * Binds the landmarks-unlocked view to its popup type; beyond supplying the view and the type, it
 * relies wholly on the base popup mediator.
 */
namespace BoardKings.GUI.Popup
{
    public class PopupLandmarkUnlockedMediator : BasePopupMediator
    {
        [Inject]
        public PopupLandmarkUnlockedView PopupLandmarkUnlockedView { get; private set; }

        protected override PopupType PopupType
        {
            get
            {
                return PopupType.LandmarksUnlocked;
            }
        }

        protected override PopupView MediatedBasePopupView
        {
            get
            {
                return PopupLandmarkUnlockedView;
            }
        }
    }
}
