/*
 * Request body that names, by public id, the player whose friend request is ignored.
 */
using BoardKings.Game.Communication;

namespace BK.FriendConnector {
    public class ServerRequestIgnoreFriendRequest : BaseServerRequest {
        public string PlayerPublicIdToIgnore { get; set; }
    }
}
