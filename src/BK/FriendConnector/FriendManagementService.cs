/*
 * Keeps local friend and invite lists in step with the game server and raises a signal whenever
 * either list changes. BeginDataUpdate fetches both lists in parallel and shares one in-flight
 * promise among callers. Its first success resolves DataInitialized. Approve, ignore and delete
 * calls wait for the server response before editing the local lists. An approval also passes the
 * returned claimable prizes to the prize service. Send and search only forward to the server.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BoardKings.FriendConnector.Communication.Responses;
using BoardKings.Game.Communication;
using BoardKings.Player;
using RSG;
using strange.extensions.signal.impl;

namespace BK.FriendConnector
{
    /// <summary>
    /// Keeps the player's friends and pending friend requests in step with the server.
    /// </summary>
    public class FriendManagementService : IFriendsManagementService
    {
        [Inject]
        public IGameServerMediatorService GameServerMediatorService { get; private set; }

        [Inject]
        public IFriendshipPrizeService FriendshipPrizeService { get; private set; }

        private readonly Signal<List<FriendRequestData>> _invitesChanged = new Signal<List<FriendRequestData>>();
        private readonly Signal<List<BasePlayer>> _friendsChanged = new Signal<List<BasePlayer>>();
        /// <summary>
        /// Resolved once, by the first successful update; later updates do not touch it.
        /// </summary>
        private readonly Promise<IFriendsManagementService> _dataInitialized = new Promise<IFriendsManagementService>();

        public List<FriendRequestData> Invites { get; private set; }
        public List<BasePlayer> Friends { get; private set; }
        public Signal<List<FriendRequestData>> InvitesChanged { get { return _invitesChanged; } }
        public Signal<List<BasePlayer>> FriendsChanged { get { return _friendsChanged; } }
        public bool IsInitialized { get; private set; }
        public IPromise ActiveUpdatePromise { get; private set; }
        public IPromise<IFriendsManagementService> DataInitialized { get { return _dataInitialized; } }

        public FriendManagementService()
        {
            // Lists start empty so IsFriend and RemoveInvite work before the first fetch.
            Invites = new List<FriendRequestData>();
            Friends = new List<BasePlayer>();
        }

        /// <summary>
        /// Fetches friends and requests; a call while an update runs joins that update.
        /// </summary>
        public IPromise BeginDataUpdate()
        {
            // Overlapping calls get the running update instead of starting a second pair of
            // requests.
            if (ActiveUpdatePromise != null)
            {
                return ActiveUpdatePromise;
            }
            // Promise.All resolves when both requests resolve and rejects if either rejects.
            var update = Promise.All(
                GameServerMediatorService.RequestListFriends().Then(response => { SetFriends(response.Friends); return Promise.Resolved(); }),
                GameServerMediatorService.RequestFriendshipInvites().Then(response => { UpdateInvites(response.FriendRequests); return Promise.Resolved(); }));
            ActiveUpdatePromise = update;
            // The field is cleared on both success and failure so the next call can start a fresh
            // fetch. Without the Catch, a failed update would leave the field set and every later
            // call would return that failed promise.
            update.Then(() =>
            {
                ActiveUpdatePromise = null;
                if (!IsInitialized)
                {
                    IsInitialized = true;
                    _dataInitialized.Resolve(this);
                }
            }).Catch(exception => ActiveUpdatePromise = null);
            return update;
        }

        public void UpdateInvites(List<FriendRequestData> invites)
        {
            // A null list from the server is stored as empty, so listeners of this signal are not
            // handed null.
            Invites = invites ?? new List<FriendRequestData>();
            _invitesChanged.Dispatch(Invites);
        }

        public IPromise ApproveRequest(string playerId)
        {
            return GameServerMediatorService.ApproveFriendRequest(playerId).Then(response =>
            {
                RemoveInvite(playerId);
                // The duplicate check keeps a friend who was already fetched from being listed
                // twice.
                if (response.NewFriend != null && !IsFriend(response.NewFriend))
                {
                    Friends.Add(response.NewFriend);
                    _friendsChanged.Dispatch(Friends);
                }
                // Runs on every approval, even when no new friend was returned.
                FriendshipPrizeService.UpdateClaimablePrizeData(response.ClaimableFriendsPrizes);
                return Promise.Resolved();
            });
        }

        public IPromise IgnoreRequest(string playerId)
        {
            return GameServerMediatorService.IgnoreFriendRequest(playerId).Then(response => { RemoveInvite(playerId); return Promise.Resolved(); });
        }

        public IPromise DeleteFriend(string playerId)
        {
            return GameServerMediatorService.RequestBlockFriend(playerId).Then(response =>
            {
                // The friend is removed only after the block request succeeds, and every entry
                // with that id is removed.
                Friends.RemoveAll(friend => friend.PublicPlayerId == playerId);
                _friendsChanged.Dispatch(Friends);
                return Promise.Resolved();
            });
        }

        public IPromise SendRequest(string requestId)
        {
            return GameServerMediatorService.RequestAddFriend(requestId).Then(response => Promise.Resolved());
        }

        public IPromise<ServerResponseSearchFriend> SearchPlayer(string searchCode)
        {
            return GameServerMediatorService.RequestSearchFriend(searchCode);
        }

        public bool IsFriend(BasePlayer player)
        {
            // Matches by PublicPlayerId, not by reference, so a fresh copy of a known player
            // counts as a friend.
            return player != null && Friends.Any(friend => friend.PublicPlayerId == player.PublicPlayerId);
        }

        private void SetFriends(List<BasePlayer> friends)
        {
            Friends = friends ?? new List<BasePlayer>();
            _friendsChanged.Dispatch(Friends);
        }

        private void RemoveInvite(string playerId)
        {
            // Invites whose Player is null are skipped rather than throwing.
            Invites.RemoveAll(invite => invite.Player != null && invite.Player.PublicPlayerId == playerId);
            _invitesChanged.Dispatch(Invites);
        }
    }
}
