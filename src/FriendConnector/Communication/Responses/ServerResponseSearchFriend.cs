/*
 * Server response carrying the player found by a friend code search.
 */
using BoardKings.Player;
using BoardKings.Game.Communication;

namespace BoardKings.FriendConnector.Communication.Responses {
    public class ServerResponseSearchFriend : BaseServerResponse {
        public MinglePlayer FriendData { get; set; }
    }
}
