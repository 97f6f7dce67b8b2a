/*
 * Server request to list friendship invites, with only base fields.
 */
using BoardKings.Game.Communication;

namespace BoardKings.FriendConnector.Communication.Requests {
    public class ServerRequestListFriendshipInvites : BaseServerRequest {
    }
}
