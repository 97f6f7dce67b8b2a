/*
 * Tracks what the player hasn't seen yet: news items, plus two badge counts for friend requests
 * and claimable prizes. News is kept sorted oldest first, and the new-item count is every item
 * after the last-seen timestamp stored under LastSeenNews; marking news read stores the newest
 * item's timestamp and recounts. Each badge stores a seen count, and the unseen count is the
 * incoming count only when it exceeds the stored one, otherwise zero. Both badge recounts dispatch
 * the same changed signal.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using DataObjects.Player.Data.News;
using MideRel.Extensions;
using MideRel.SaveManger;
using UnityEngine;
using Signal = strange.extensions.signal.impl.Signal;

namespace BoardKings.News
{
    public class NewsNotificationsModel : INewsNotificationsModel
    {
        #region Fields

        private const string PLAYERPREFS_LAST_SEEN_NEWS = "LastSeenNews";
        public const string FRIEND_REQUEST_BADGE_KEY = "pending_friend_request_key";
        public const string PRIZE_BADGE_KEY = "pending_prize_key";
        /// <summary>
        /// Dispatched after every friend-request or prize recount, so listeners cannot tell which
        /// of the two changed.
        /// </summary>
        private readonly Signal _friendNotificationChangedSignal = new Signal();

        #endregion

        #region Public Methods

        /// <summary>
        /// Null until LoadAndSortNews first runs.
        /// </summary>
        public List<BaseNewsItem> ItemsList { get; private set; }

        public int NewNewsCount { get; private set; }
        
        public int UnseenPendingFriendRequestsCount { get; private set; }
        
        public int UnseenClaimablePrizesCount { get; private set; }
        
        public Signal FriendNotificationsChangedSignal
        {
            get { return _friendNotificationChangedSignal; }
        }

        public bool IsNewsCollectionEmpty()
        {
            return ItemsList.IsNullOrEmpty();
        }

        public void LoadAndSortNews(List<BaseNewsItem> items)
        {
            // Copies into a new list ordered by When, oldest first, so the newest item is last;
            // OrderBy is stable, so equal timestamps keep their input order. The new-item count is
            // recomputed right after and depends on this order.
            ItemsList = new List<BaseNewsItem>(items.OrderBy(x => x.When).ToList());
            SetNewNewsCount();
        }

        public BaseNewsItem GetLastNewsItem()
        {
            if (IsNewsCollectionEmpty())
                return null;

            // The last element is the newest because the list is sorted by When in ascending
            // order.
            return ItemsList[ItemsList.Count - 1];
        }

        public IEnumerable<BaseNewsItem> GetUnreadNews()
        {
            if (IsNewsCollectionEmpty())
            {
                return new List<BaseNewsItem>();
            }

            // New items are the tail of the sorted list: with 10 items and NewNewsCount 3, Skip(7)
            // yields the three newest.
            return ItemsList.Skip(ItemsList.Count - NewNewsCount);
        }

        public void SaveLatestNewsReadTime()
        {
            // Needs at least one loaded item, since GetLastNewsItem returns null for an empty
            // collection.
            var latestNews = GetLastNewsItem();
            LanviTor.SaveString(PLAYERPREFS_LAST_SEEN_NEWS,
                latestNews.When.ToString(CultureInfo.InvariantCulture), false);
            // Recounting after the save brings NewNewsCount to zero, because every item is now at
            // or before the stored newest timestamp.
            SetNewNewsCount();
        }

        private void SetNewNewsCount()
        {
            var newContentCount = ItemsList.Count;
            var lastSeenTimeString = LanviTor.Load(PLAYERPREFS_LAST_SEEN_NEWS, string.Empty);

            // With no stored timestamp yet, every item counts as new.
            if (string.IsNullOrEmpty(lastSeenTimeString))
            {
                NewNewsCount = newContentCount;
                return;
            }

            var unixLastseenTime = long.Parse(lastSeenTimeString.ToString(CultureInfo.InvariantCulture));

            // Walks from the oldest item and stops at the first one newer than the last-seen time;
            // since the list is sorted, everything after it is newer too. E.g. timestamps 10, 20,
            // 30 with last seen 20 decrement twice and leave 1.
            for (var i = 0; i < ItemsList.Count; i++)
            {
                var compareItem = ItemsList[i];
                var itemTimeStamp = compareItem.When;
                if (itemTimeStamp - unixLastseenTime <= 0)
                {
                    newContentCount--;
                }
                else
                {
                    break;
                }
            }

            NewNewsCount = newContentCount;
        }

        public void SetPendingRequestsNotifications(int pendingRequests)
        {
            // Stores the count as seen before recomputing, which marks the current requests as
            // seen.
            LanviTor.SaveInt(FRIEND_REQUEST_BADGE_KEY, pendingRequests, false);
            SetUnseenPendingRequestsNotifications(pendingRequests);
        }

        public void UpdatePendingRequestsNotificationsIfNeeded(int pendingRequests)
        {
            // The stored count only moves down here, following requests that were resolved; a rise
            // stays unstored and shows as unseen. E.g. stored 2 with 5 incoming keeps 2 and shows
            // 5; with 1 incoming it stores 1 and shows 0.
            if (pendingRequests < LanviTor.Load(FRIEND_REQUEST_BADGE_KEY, 0))
            {
                LanviTor.SaveInt(FRIEND_REQUEST_BADGE_KEY, pendingRequests, false);
            }

            SetUnseenPendingRequestsNotifications(pendingRequests);
        }

        private void SetUnseenPendingRequestsNotifications(int pendingRequests)
        {
            var currentRequests = LanviTor.Load(FRIEND_REQUEST_BADGE_KEY, 0);
            // Unseen is the whole incoming count, not the difference: stored 2 with 5 incoming
            // shows 5.
            if (pendingRequests > currentRequests)
            {
                UnseenPendingFriendRequestsCount = pendingRequests;
            }
            else
            {
                UnseenPendingFriendRequestsCount = 0;
            }

            _friendNotificationChangedSignal.Dispatch();
        }
        
        public void SetClaimablePrizesNotifications(int claimablePrizes)
        {
            LanviTor.SaveInt(PRIZE_BADGE_KEY, claimablePrizes, false);
            SetUnseenClaimablePrizesNotifications(claimablePrizes);
        }

        /// <summary>
        /// Same lower-only rule as the friend-request update, applied under the prize key.
        /// </summary>
        public void UpdateClaimablePrizesNotificationsIfNeeded(int claimablePrizes)
        {
            if (claimablePrizes < LanviTor.Load(PRIZE_BADGE_KEY, 0))
            {
                LanviTor.SaveInt(PRIZE_BADGE_KEY, claimablePrizes, false);
            }

            SetUnseenClaimablePrizesNotifications(claimablePrizes);
        }

        private void SetUnseenClaimablePrizesNotifications(int claimablePrizes)
        {
            var currentPrizes = LanviTor.Load(PRIZE_BADGE_KEY, 0);
            if (claimablePrizes > currentPrizes)
            {
                UnseenClaimablePrizesCount = claimablePrizes;
            }
            else
            {
                UnseenClaimablePrizesCount = 0;
            }

            _friendNotificationChangedSignal.Dispatch();
        }
        #endregion
    }
}
