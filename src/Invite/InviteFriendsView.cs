/*
 * Panel view that only shows, hides and reports clicks as signals, leaving every decision to its
 * listeners. When no panel root is assigned, the whole object is shown and hidden.
 */
using strange.extensions.mediation.impl;
using strange.extensions.signal.impl;
using UnityEngine;
using UnityEngine.UI;

namespace BoardKings.Invite
{
    /// <summary>
    /// The invite friends panel: the reward for inviting, an invite button and a close button.
    /// </summary>
    public class InviteFriendsView : View
    {
        [SerializeField] private GameObject _panelRoot;
        [SerializeField] private Text _rewardLabel;

        public readonly Signal InviteClickedSignal = new Signal();
        public readonly Signal CloseClickedSignal = new Signal();

        public bool IsShown
        {
            // activeSelf reports only the panel's own flag, so this stays true while a parent
            // object is inactive.
            get { return PanelRoot.activeSelf; }
        }

        public void Show(string rewardText)
        {
            if (_rewardLabel != null)
            {
                _rewardLabel.text = rewardText;
            }
            PanelRoot.SetActive(true);
        }

        public void Hide()
        {
            PanelRoot.SetActive(false);
        }

        /// <summary>
        /// These handlers only dispatch; whoever listens to the signals acts on them.
        /// </summary>
        public void OnInviteClicked()
        {
            InviteClickedSignal.Dispatch();
        }

        public void OnCloseClicked()
        {
            CloseClickedSignal.Dispatch();
        }

        private GameObject PanelRoot
        {
            get { return _panelRoot != null ? _panelRoot : gameObject; }
        }
    }
}
