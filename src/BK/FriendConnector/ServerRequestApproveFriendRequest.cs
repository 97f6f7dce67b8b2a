/*
 * Request body that names, by public id, the player whose friend request is approved.
 */
using BoardKings.Game.Communication;

namespace BK.FriendConnector {
    public class ServerRequestApproveFriendRequest : BaseServerRequest {
        public string PlayerPublicIdToApprove { get; set; }
    }
}
