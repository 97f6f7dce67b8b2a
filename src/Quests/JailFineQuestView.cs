/*
 * Bubble showing a jail fine to collect, anchored over a board marker.
 */
using BoardKings.GUI.Popup;
using BoardKings.GUI.Popup.Signals;

namespace BoardKings.Quests
{
    using BoardKings.Police.Signals;
    using UnityEngine;
    using UnityEngine.UI;

    public class JailFineQuestView : BaseQuestView
    {
        #region Inspector
        [SerializeField] 
        private Image _jailPayoutIcon;
        [SerializeField] 
        private Text _jailPayoutLabel;
        #endregion

        #region IFQuestViewsHandler Interface Methods
        /// <summary>
        /// Shows the amount as a short suffixed number and anchors and moves the bubble to the
        /// marker. It then closes the bubble without animation or a close signal, and enables it.
        /// </summary>
        public void Setup(long amount, Vector3 markerWorldPosition)
        {
            _jailPayoutLabel.text = Utils.StringFormattingUtils.GetShortSuffixedNumberDisplay(amount);
            ApplyAttachmentPosition(markerWorldPosition);
            SyncQuestCanvasPosition();
            FastCloseBubble();

            EnableQuestView();
        }

        public void Hide()
        {
            // Reset clears position and state first; disabling then turns the buy button off.
            Reset();
            DisableQuestView();
        }
        #endregion
    }
}
