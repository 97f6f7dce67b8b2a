/*
 * Holds the news item list with counts of new news, unseen pending friend requests and unseen
 * claimable prizes. Items enter through LoadAndSortNews; the friend-request and prize counts each
 * have a Set method and an UpdateIfNeeded method, and FriendNotificationsChangedSignal carries
 * friend notification changes.
 */
using System.Collections.Generic;
using DataObjects.Player.Data.News;
using strange.extensions.signal.impl;
using BoardKings.Economy;
using MideRel.Logs;
namespace BoardKings.News
{
    public interface INewsNotificationsModel
    {
		List<BaseNewsItem> ItemsList { get; }
		int NewNewsCount { get; }
		int UnseenPendingFriendRequestsCount { get; }
		int UnseenClaimablePrizesCount { get; }
		Signal FriendNotificationsChangedSignal { get; }
		void LoadAndSortNews(List<BaseNewsItem> items);
		bool IsNewsCollectionEmpty();
		BaseNewsItem GetLastNewsItem();
		void SaveLatestNewsReadTime();
		IEnumerable<BaseNewsItem> GetUnreadNews();
		void SetPendingRequestsNotifications(int pendingRequests);
		void UpdatePendingRequestsNotificationsIfNeeded(int pendingRequests);
		void SetClaimablePrizesNotifications(int claimablePrizes);
		void UpdateClaimablePrizesNotificationsIfNeeded(int claimablePrizes);
     }
}
