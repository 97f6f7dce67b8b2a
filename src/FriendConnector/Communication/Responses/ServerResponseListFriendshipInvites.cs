/*
 * Server response carrying the pending friendship invites as a list of friend request data
 * entries.
 */
using System.Collections.Generic;
using BK.FriendConnector;
using BoardKings.Game.Communication;

namespace BoardKings.FriendConnector.Communication.Responses {
    public class ServerResponseListFriendshipInvites : BaseServerResponse {
        public List<FriendRequestData> FriendRequests { get; set; }
    }
}
