/*
 * Keeps a friends badge in one of three states, driven by the friend invite and friendship prize
 * services: a pending-request count, an unclaimed-prizes marker, or an empty icon. Each data
 * change first passes the new count to the news notifications model. OnNotificationDataChanged
 * then tries the preferred state and falls back to the other one, ending in the empty state when
 * both unseen counts are zero. Two flags record which state is showing, and the badge click reads
 * them to choose a panel. Opening either panel hands the current count back to the model and
 * re-evaluates, and every listener added in OnRegister is removed again in OnRemove.
 */
using System.Collections.Generic;
using BoardKings.Analytics;
using BoardKings.Analytics.Events;
using BoardKings.FriendConnector;
using BoardKings.FriendConnector.Signals;
using BoardKings.GUI.Base;
using BoardKings.GUI.Invite.Signals;
using BoardKings.News;
using BoardKings.Utils;
using strange.extensions.mediation.impl;
using JetBrains.Annotations;

namespace BK.FriendConnector {
    /// <summary>
    /// Mediator for a badge that shows new friend invites
    /// </summary>
    public class InviteFriendsBadgeMediator : BaseBadgeMediator {
        /// <summary>
        /// True while the unclaimed-prizes marker is the active state; it is set only by
        /// UpdateUnclaimedPrizesNotification, and either Update method can clear it.
        /// </summary>
        private bool _showingUnclaimedPrizesNotification;
        /// <summary>
        /// True while the request count is shown. Together with the other flag at most one is ever
        /// true, because whichever Update method succeeds clears the other flag.
        /// </summary>
        private bool _showingFriendInvitesNotification;
        
        [Inject]
        public InviteFriendsBadgeView MediatedBadgeView { get; private set; }
        /// <summary>
        /// Hands the injected view to the base mediator, so inherited helpers such as ToggleBadge
        /// and SetAndShowBadge act on this same view.
        /// </summary>
        protected override BaseBadgeView BaseBadgeView { get { return MediatedBadgeView; } }
        [Inject]
        public INewsNotificationsModel NewsNotificationsModel { get; private set; }
        [Inject]
        public IFriendsManagementService FriendsManagementService { get; private set; }
        [Inject]
        public IFriendshipPrizeService FriendshipPrizeService { get; private set; }
        [Inject]
        public ShowFriendsManagementSignal ShowFriendsManagementSignal { get; private set; }
        [Inject]
        public ShowInvitePanelSignal ShowInvitePanelSignal { get; private set; }
        [Inject]
        public CurrentFriendsBadgeChangedSignal CurrentFriendsBadgeChangedSignal { get; private set; }

        /// <summary>
        /// base.OnRegister runs first, so base setup is in place before any handler here can touch
        /// the badge.
        /// </summary>
        public override void OnRegister() {
            base.OnRegister();
            FriendsManagementService.InvitesChanged.AddListener(OnPendingRequestsChanged);
            // Runs the request handler once, when the service's initial data is ready, with its
            // current invite list. This way requests that already exist at startup are counted
            // without waiting for an InvitesChanged dispatch.
            FriendsManagementService.DataInitialized.Then(service => { OnPendingRequestsChanged(service.Invites); });
            FriendshipPrizeService.PrizeDataChanged.AddListener(OnPrizeDataChanged);
            FriendshipPrizeService.PrizeDataInitialized.AddListener(OnPrizesDataInitialized);
            ShowFriendsManagementSignal.AddListener(OnFriendsManagementPanelOpened);
            ShowInvitePanelSignal.AddListener(OnFriendsInvitePanelOpened);
            CurrentFriendsBadgeChangedSignal.AddListener(OnCurrentFriendsBadgeChanged);
            MediatedBadgeView.OnBadgeClickSignal.AddListener(OpenRelevantPanel);
        }

        /// <summary>
        /// While the invite count is showing, initial prize data is neither recorded in the model
        /// nor shown. The next PrizeDataChanged dispatch records it.
        /// </summary>
        private void OnPrizesDataInitialized() {
            if (_showingFriendInvitesNotification) {
                return;
            }
            OnPrizeDataChanged();
        }

        /// <summary>
        /// Only the size of newRequests is used, so it must not be null. A request change gives
        /// invites priority over prizes.
        /// </summary>
        private void OnPendingRequestsChanged([NotNull] List<FriendRequestData> newRequests) {
            NewsNotificationsModel.UpdatePendingRequestsNotificationsIfNeeded(newRequests.Count);
            OnNotificationDataChanged(UpdatePendingRequestsNotification, UpdateUnclaimedPrizesNotification);
        }

        private void OnPrizeDataChanged() {
            // Only prizes of the Claimable type are counted toward the badge.
            int prizesCount = FriendshipPrizeService.GetPrizeTypeAmount(BoardKings.LoginSettings.FriendInvitePrizeType.Claimable);
            NewsNotificationsModel.UpdateClaimablePrizesNotificationsIfNeeded(prizesCount);
            OnNotificationDataChanged(UpdateUnclaimedPrizesNotification, UpdatePendingRequestsNotification);
        }

        /// <summary>
        /// Checks which notification is currently activated and changes it depending on what was changed.
        /// </summary>
        private void OnNotificationDataChanged(
            [NotNull] System.Func<bool> firstChoiceUpdate,
            [NotNull] System.Func<bool> secondChoiceUpdate
        ) {
            // The first updater that finds a nonzero unseen count wins, and the second is then
            // never called. For example, with 3 unseen requests and 2 unseen prizes, a prize
            // change shows the prize marker, while a request change or a click shows the request
            // count.
            if (firstChoiceUpdate()) {
                return;
            }
            if (secondChoiceUpdate()) {
                return;
            }

            // Back to default state
            MediatedBadgeView.ToggleUnclaimedPrizesNotification(false);
            ToggleBadge(false);
            MediatedBadgeView.ToggleNoNotificationsIcon(true);
        }

        /// <summary>
        /// Returns whether the prize marker is now the active state. The badge number is hidden
        /// because the prize marker replaces it.
        /// </summary>
        private bool UpdateUnclaimedPrizesNotification()
        {
            _showingUnclaimedPrizesNotification = false;
            if (NewsNotificationsModel.UnseenClaimablePrizesCount != 0) {
                MediatedBadgeView.ToggleNoNotificationsIcon(false);
                ToggleBadge(false);
                _showingUnclaimedPrizesNotification = true;
                _showingFriendInvitesNotification = false;
                MediatedBadgeView.ToggleUnclaimedPrizesNotification(true);
            }
            return _showingUnclaimedPrizesNotification;
        }

        private bool UpdatePendingRequestsNotification()
        {
            _showingFriendInvitesNotification = false;
            if (NewsNotificationsModel.UnseenPendingFriendRequestsCount != 0) {
                // The number shown is the size of the whole invite list, not the unseen count. For
                // example, 5 invites of which 2 are unseen shows 5.
                int request = FriendsManagementService.Invites.Count;
                MediatedBadgeView.ToggleNoNotificationsIcon(false);
                MediatedBadgeView.ToggleUnclaimedPrizesNotification(false);
                _showingUnclaimedPrizesNotification = false;
                _showingFriendInvitesNotification = true;
                SetAndShowBadge(request);
            }
            return _showingFriendInvitesNotification;
        }

        /// <summary>
        /// Open friend panel with default TAB and update notification if something changed since last check.
        /// </summary>
        private void OpenRelevantPanel() {
            // This mediator also listens to both signals, so the matching Opened handler runs
            // during Dispatch and updates the model before the re-evaluation on the last line.
            if (_showingFriendInvitesNotification) {
                ShowFriendsManagementSignal.Dispatch(ManageFriendsTriggeredBy.Main);
            }
            else {
                ShowInvitePanelSignal.Dispatch(GetInviteSourceFromBadgeLocation(MediatedBadgeView.BadgeLocation));
            }
            OnNotificationDataChanged(UpdatePendingRequestsNotification, UpdateUnclaimedPrizesNotification);
        }

        /// <summary>
        /// Any location other than Sidepanel, including unknown values, maps to Main.
        /// </summary>
        private InviteSourceType GetInviteSourceFromBadgeLocation(FriendBadgeLocationType badgeLocation) {
            switch (badgeLocation) {
                case FriendBadgeLocationType.MainHUD:
                    return InviteSourceType.Main;
                case FriendBadgeLocationType.Sidepanel:
                    return InviteSourceType.Menu;
                default:
                    return InviteSourceType.Main;
            }
        }

        /// <summary>
        /// Runs on every ShowFriendsManagementSignal dispatch, whichever code sent it. It passes
        /// the full invite count to SetPendingRequestsNotifications, then re-evaluates with invites
        /// preferred.
        /// </summary>
        private void OnFriendsManagementPanelOpened(ManageFriendsTriggeredBy unused) {
            int request = FriendsManagementService.Invites.Count;
            NewsNotificationsModel.SetPendingRequestsNotifications(request);
            OnNotificationDataChanged(UpdatePendingRequestsNotification, UpdateUnclaimedPrizesNotification);
        }

        /// <summary>
        /// Runs on every ShowInvitePanelSignal dispatch and passes the current Claimable prize
        /// count to SetClaimablePrizesNotifications before re-evaluating.
        /// </summary>
        private void OnFriendsInvitePanelOpened(InviteSourceType unused) {
            int prizesCount = FriendshipPrizeService.GetPrizeTypeAmount(BoardKings.LoginSettings.FriendInvitePrizeType.Claimable);
            NewsNotificationsModel.SetClaimablePrizesNotifications(prizesCount);
            OnNotificationDataChanged(UpdatePendingRequestsNotification, UpdateUnclaimedPrizesNotification);
        }

        /// <summary>
        /// Only a badge whose location equals the new location shows its notifications; every other
        /// badge hides its container. The previous location is ignored.
        /// </summary>
        private void OnCurrentFriendsBadgeChanged(FriendBadgeLocationType from, FriendBadgeLocationType to) {
            MediatedBadgeView.ShowNotifications = to == MediatedBadgeView.BadgeLocation;
        }

        /// <summary>
        /// base.OnRemove runs last, so the order of OnRegister is mirrored.
        /// </summary>
        public override void OnRemove() {
            FriendsManagementService.InvitesChanged.RemoveListener(OnPendingRequestsChanged);
            FriendshipPrizeService.PrizeDataChanged.RemoveListener(OnPrizeDataChanged);
            FriendshipPrizeService.PrizeDataChanged.RemoveListener(OnPrizeDataChanged);
            FriendshipPrizeService.PrizeDataInitialized.RemoveListener(OnPrizesDataInitialized);
            ShowFriendsManagementSignal.RemoveListener(OnFriendsManagementPanelOpened);
            ShowInvitePanelSignal.RemoveListener(OnFriendsInvitePanelOpened);
            CurrentFriendsBadgeChangedSignal.RemoveListener(OnCurrentFriendsBadgeChanged);
            MediatedBadgeView.OnBadgeClickSignal.RemoveListener(OpenRelevantPanel);
            base.OnRemove();
        }
    }
}
