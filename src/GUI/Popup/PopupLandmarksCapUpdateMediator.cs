/*
 * When the landmark cap popup is shown, counts the placed landmarks and passes that count, the
 * landmark cap and the delayed dispatcher to the view, which displays the change in the cap.
 */
using BoardKings.Landmarks;
using BoardKings.Utils.DelayDispatch;
using System.Linq;

namespace BoardKings.GUI.Popup
{
    public class PopupLandmarksCapUpdateMediator : BasePopupMediator
    {
        [Inject]
        public PopupLandmarksCapUpdateView PopupLandmarksCapUpdateView { get; private set; }

        [Inject]
        public ILandmarkService LandmarkService { get; private set; }

        [Inject]
        public IDelayedDispatcher DelayedDispatcher { get; private set; }

        protected override PopupType PopupType
        {
            get
            {
                return PopupType.LandmarksCapUpdate;
            }
        }

        protected override PopupView MediatedBasePopupView
        {
            get
            {
                return PopupLandmarksCapUpdateView;
            }
        }

        protected override void OnPopupShown(PopupView source)
        {
            base.OnPopupShown(source);

            int usedTiles = LandmarkService.Landmarks.Count(landmark => landmark.IsPlaced);
            // The cap is a byte, so it is at most 255, and it is widened to int when passed to
            // SetTiles.
            byte totalTiles = LandmarkService.LandmarksCap;
            PopupLandmarksCapUpdateView.SetTiles(usedTiles, totalTiles, DelayedDispatcher);
        }
    }
}
