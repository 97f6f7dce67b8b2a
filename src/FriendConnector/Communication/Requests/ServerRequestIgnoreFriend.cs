/*
 * Server request naming, by public id, the friend to ignore.
 */
using BoardKings.Game.Communication;

namespace BoardKings.FriendConnector.Communication.Requests {
    public class ServerRequestIgnoreFriend : BaseServerRequest {
        public string PlayerPublicIdToIgnore { get; set; }
    }
}
