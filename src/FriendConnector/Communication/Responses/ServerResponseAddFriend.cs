/*
 * Server response carrying the friend that was just added.
 */
using BoardKings.Player;
using BoardKings.Game.Communication;

namespace BoardKings.FriendConnector.Communication.Responses {
    public class ServerResponseAddFriend : BaseServerResponse {
        public BasePlayer NewFriend { get; set; }
    }
}
