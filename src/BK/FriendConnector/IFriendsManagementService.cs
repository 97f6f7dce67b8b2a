/*
 * Contract for friend and friend-invite data. The Invites and Friends lists each have a Signal
 * that carries the new list when it changes. The request actions (approve, ignore, delete, send
 * and search) each return a promise.
 */
using System.Collections.Generic;
using BoardKings.FriendConnector.Communication.Responses;
using BoardKings.Player;
using strange.extensions.signal.impl;
using RSG;

/// <summary>
/// Handling friend invites data and avaiable actions.
/// </summary>
namespace BK.FriendConnector
{
    public interface IFriendsManagementService
    {
        List<FriendRequestData> Invites { get; }
        Signal<List<FriendRequestData>> InvitesChanged { get; }
        List<BasePlayer> Friends { get; }
        Signal<List<BasePlayer>> FriendsChanged { get; }
        bool IsInitialized { get; }

        IPromise BeginDataUpdate();
        void UpdateInvites(List<FriendRequestData> invites);
        IPromise ActiveUpdatePromise { get; }
        /// <summary>
        /// Resolves with the service itself, so a caller can wait for initialization and receive
        /// the ready instance in one step.
        /// </summary>
        IPromise<IFriendsManagementService> DataInitialized { get; }

        IPromise ApproveRequest(string playerId);
        IPromise IgnoreRequest(string playerId);
        IPromise DeleteFriend(string playerId);
        IPromise SendRequest(string requestId);
        IPromise<ServerResponseSearchFriend> SearchPlayer(string searchCode);
        bool IsFriend(BasePlayer player);
    }
}
