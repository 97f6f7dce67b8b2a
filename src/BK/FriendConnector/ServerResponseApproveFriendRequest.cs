/*
 * Response to approving a friend request, carrying the new friend as a player object and the list
 * of friendship prizes sent with it.
 */
using System.Collections.Generic;
using BoardKings.Game.Communication;
using BoardKings.LoginSettings;
using BoardKings.Player;

namespace BK.FriendConnector {
    public class ServerResponseApproveFriendRequest : BaseServerResponse {
        public BasePlayer NewFriend { get; set; }
        public List<FriendInvitePrize> ClaimableFriendsPrizes { get; set; }
    }
}
