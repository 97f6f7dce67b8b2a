/*
 * Server request naming, by public id, the player to invite.
 */
using BoardKings.Game.Communication;

namespace BoardKings.FriendConnector.Communication.Requests {
    public class ServerRequestInvitePlayer : BaseServerRequest {
        public string PlayerPublicIdToInvite { get; set; }
    }
}
