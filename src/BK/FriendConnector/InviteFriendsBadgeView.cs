/*
 * A Unity view for the friends badge. It holds optional child objects for the notifications
 * container, the count text, the unclaimed-prizes marker and the empty icon, and shows or hides
 * them when the mediator asks. A toggle whose object is not assigned does nothing, except the
 * badge text, which falls back to the base view. Clicks are forwarded through OnBadgeClickSignal,
 * which exists only after Initialize has run.
 */
using BoardKings.GUI.Base;
using BoardKings.Utils;
using UnityEngine;
using UnityEngine.UI;
using strange.extensions.signal.impl;

namespace BK.FriendConnector {
    /// <summary>
    /// View for the badge that shows in-coming friends requests
    /// </summary>
    public class InviteFriendsBadgeView : BaseBadgeView {

        #region Fields

        /// <summary>
        /// Starting value set in the inspector; Initialize applies it, and the ShowNotifications
        /// setter applies each new value immediately.
        /// </summary>
        [SerializeField] private bool _showNotifications;
        [SerializeField] private GameObject _allNotificationsContainer;
        [SerializeField] private GameObject _badgeTextContainer;
        [SerializeField] private GameObject _unclaimedPrizesContainer;
        [SerializeField] private GameObject _noNotificationsContainer;
        /// <summary>
        /// Fixed per badge instance. The mediator compares it with the newly active location and
        /// also maps it to an invite source.
        /// </summary>
        [SerializeField] private FriendBadgeLocationType _badgeLocation;

        #endregion
        
        public Signal OnBadgeClickSignal { get; private set; }
        public bool ShowNotifications { 
            get { return _showNotifications;  }
            set {
                _showNotifications = value;
                ToggleAllNotifications(_showNotifications);
            }
        }
        public FriendBadgeLocationType BadgeLocation { get { return _badgeLocation; } }

        #region MonoBehavior lifecycle

        /// <summary>
        /// PostConstruct runs after injection. It creates the click signal and hides or shows the
        /// container to match the serialized flag.
        /// </summary>
        [PostConstruct]
        public void Initialize()
        {
            OnBadgeClickSignal = new Signal();
            ToggleAllNotifications(_showNotifications);
        }

        private void ToggleAllNotifications(bool show)
        {
            if (_allNotificationsContainer != null) {
                _allNotificationsContainer.SafeSetActive(show);
            }
        }

        #endregion

        #region IBadgeView

        /// <summary>
        /// Uses the dedicated text container when one is assigned, and otherwise defers to the base
        /// badge text.
        /// </summary>
        public override void ToggleBadgeText(bool show)
        {
            if (_badgeTextContainer != null) {
                _badgeTextContainer.SafeSetActive(show);
            } else {
                base.ToggleBadgeText(show);
            }
        }

        public void ToggleUnclaimedPrizesNotification(bool show)
        {
            if (_unclaimedPrizesContainer != null) {
                _unclaimedPrizesContainer.SafeSetActive(show);
            }
        }

        public void ToggleNoNotificationsIcon(bool show)
        {
            if (_noNotificationsContainer != null) {
                _noNotificationsContainer.SafeSetActive(show);
            }
        }

        #endregion

        #region Event Handlers

        /// <summary>
        /// Meant to be wired to the UI click. It needs Initialize to have created the signal first.
        /// </summary>
        public void OnBadgeClick() {
            OnBadgeClickSignal.Dispatch();
        }

        #endregion
    }
}
