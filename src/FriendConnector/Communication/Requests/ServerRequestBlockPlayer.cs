/*
 * Server request naming, by public id, the player to block.
 */
using BoardKings.Game.Communication;

namespace BoardKings.FriendConnector.Communication.Requests {
    public class ServerRequestBlockPlayer : BaseServerRequest {
        public string PlayerPublicIdToBlock { get; set; }
    }
}
