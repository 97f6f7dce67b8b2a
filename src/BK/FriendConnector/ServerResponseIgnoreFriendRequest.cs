/*
 * Response to ignoring a friend request, with a flag telling whether the ignore succeeded.
 */
using BoardKings.Game.Communication;

namespace BK.FriendConnector {
    public class ServerResponseIgnoreFriendRequest : BaseServerResponse {

        public bool IgnoreSucceed { get; set; }
    }
}
