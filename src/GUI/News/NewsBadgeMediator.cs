/*
 * Mediator that keeps the news badge count current. The count is the number of new news items.
 * When this badge is set to show friend notifications and the friends badge is currently in the
 * side panel, it also adds unseen friend requests plus one more if any prize is claimable. It
 * recomputes after news is sorted and when the friends badge changes location. It listens to
 * friend-notification changes only while the friends badge is in the side panel, and clears the
 * badge once the latest news time has been saved. OnRemove removes every listener it added.
 */
using BK.FriendConnector;
using BoardKings.GUI.Base;
using BoardKings.GUI.News.Signals;
using BoardKings.News;
using BoardKings.FriendConnector.Signals;

namespace BoardKings.GUI.News
{
    public class NewsBadgeMediator : BaseBadgeMediator
    {
        private bool _sidepanelBadgeActive;

        [Inject]
        public NewsBadgeView NewsBadgeView { get; set; }

        [Inject]
        public INewsNotificationsModel NewsNotificationModel { get; set; }

        [Inject]
        public NewsSortedSignal NewsSortedSignal { get; set; }

        [Inject]
        public FinishedSavingLatestNewsTimeSignal FinishedSavingLatestNewsTimeSignal { get; set; }

        [Inject]
        public CurrentFriendsBadgeChangedSignal CurrentFriendsBadgeChangedSignal { get; set; }
        
        protected override BaseBadgeView BaseBadgeView
        {
            get { return NewsBadgeView; }
        }

        public override void OnRegister()
        {
            base.OnRegister();

            FinishedSavingLatestNewsTimeSignal.AddListener(FinishedSavingLatestNewsTime);
            CurrentFriendsBadgeChangedSignal.AddListener(OnCurrentFriendsBadgeChanged);
            NewsSortedSignal.AddListener(CheckAndPostNewNews);
        }

        private void OnCurrentFriendsBadgeChanged(FriendBadgeLocationType @from, FriendBadgeLocationType to)
        {
            // Views that do not show friend notifications ignore location changes, so
            // _sidepanelBadgeActive stays false and friend counts are never added.
            if (!NewsBadgeView.ShowFriendNotifications) return;
                       
            if(to == FriendBadgeLocationType.Sidepanel)
            {
                _sidepanelBadgeActive = true;
                NewsNotificationModel.FriendNotificationsChangedSignal.AddListener(UpdateBadge);
            }
            else
            {
                _sidepanelBadgeActive = false;
                NewsNotificationModel.FriendNotificationsChangedSignal.RemoveListener(UpdateBadge);
            }

            // Recomputes right away so the count gains or drops the friend part immediately; the
            // argument is unused.
            CheckAndPostNewNews(false);
        }

        public override void OnRemove()
        {
            FinishedSavingLatestNewsTimeSignal.RemoveListener(FinishedSavingLatestNewsTime);
            CurrentFriendsBadgeChangedSignal.RemoveListener(OnCurrentFriendsBadgeChanged);
            NewsNotificationModel.FriendNotificationsChangedSignal.RemoveListener(UpdateBadge);
            NewsSortedSignal.RemoveListener(CheckAndPostNewNews);
            base.OnRemove();
        }

        /// <summary>
        /// The login flag is ignored; every sort simply recomputes the badge.
        /// </summary>
        private void CheckAndPostNewNews(bool areLoginNews)
        {
            UpdateBadge();
        }

        private void UpdateBadge()
        {
            int friendNotifications = GetFriendNotifications();

            int totalNotificationCount = NewsNotificationModel.NewNewsCount +
                                         friendNotifications;

            // A total of zero clears the badge instead of showing 0.
            if (totalNotificationCount == 0)
            {
                ClearAndHideBadge();
                return;
            }
            
            SetAndShowBadge(totalNotificationCount);
        }

        private int GetFriendNotifications()
        {
            if (_sidepanelBadgeActive && NewsBadgeView.ShowFriendNotifications)
            {
                // Example: 3 unseen requests and 2 claimable prizes give 3 + 1 = 4, because prizes
                // add at most one.
                return NewsNotificationModel.UnseenPendingFriendRequestsCount +
                                         (NewsNotificationModel.UnseenClaimablePrizesCount > 0
                                             ? 1
                                             : 0);
            }

            return 0;
        }

        private void FinishedSavingLatestNewsTime()
        {
            ClearAndHideBadge();
        }
    }
}
