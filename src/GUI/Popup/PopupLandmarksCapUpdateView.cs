/*
 * Shows the landmark tile count as used/cap, first with the cap one lower and then, after a
 * serialized delay, with the full cap.
 */
using BoardKings.Utils.DelayDispatch;
using UnityEngine;
using UnityEngine.UI;

namespace BoardKings.GUI.Popup
{
    public class PopupLandmarksCapUpdateView : PopupView
    {
        [SerializeField]
        private Text _tileAmountLabel;

        [SerializeField]
        private float _landmarkCapUpdateDelay = 1;

        private const string LANDMARK_CAP_TEXT = "{0}/{1}";

        private static readonly int TileIsFilled = Animator.StringToHash("IsFilled");

        public void SetTiles(int usedTiles, int totalTiles, IDelayedDispatcher delayedDispatcher)
        {
            // E.g. 3 used with a cap of 5 shows "3/4", then "3/5" after _landmarkCapUpdateDelay
            // seconds (1 by default).
            _tileAmountLabel.text = string.Format(LANDMARK_CAP_TEXT, usedTiles, (totalTiles - 1));
            delayedDispatcher.Dispatch(() =>
            {
                _tileAmountLabel.text = string.Format(LANDMARK_CAP_TEXT, usedTiles, totalTiles);
            }, _landmarkCapUpdateDelay);
        }
    }
}
