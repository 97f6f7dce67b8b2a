/*
 * Server response carrying the player's friends as a list of base players.
 */
using System.Collections.Generic;
using BoardKings.Player;
using BoardKings.Game.Communication;

namespace BoardKings.FriendConnector.Communication.Responses {
    public class ServerResponseListFriends : BaseServerResponse {
        public List<BasePlayer> Friends { get; set; }
    }
}
