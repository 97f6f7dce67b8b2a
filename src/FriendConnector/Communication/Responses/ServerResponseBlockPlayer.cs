/*
 * Server response to a block request, with only base fields.
 */
using BoardKings.Game.Communication;

namespace BoardKings.FriendConnector.Communication.Responses {
    public class ServerResponseBlockPlayer : BaseServerResponse {
    }
}
