/*
 * Server request that looks up a player by friend code.
 */
using BoardKings.Game.Communication;

namespace BoardKings.FriendConnector.Communication.Requests {
    public class ServerRequestSearchFriend : BaseServerRequest {
        public string FriendCode { get; set; }
    }
}
