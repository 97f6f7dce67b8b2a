/*
 * Server response to an ignore request, with only base fields.
 */
using BoardKings.Game.Communication;

namespace BoardKings.FriendConnector.Communication.Responses {
    public class ServerResponseIgnoreFriend : BaseServerResponse {
    }
}
