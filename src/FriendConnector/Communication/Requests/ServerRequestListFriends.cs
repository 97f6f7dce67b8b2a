/*
 * Server request to list friends; it carries only the base fields.
 */
using BoardKings.Game.Communication;

namespace BoardKings.FriendConnector.Communication.Requests {
    public class ServerRequestListFriends : BaseServerRequest {
    }
}
