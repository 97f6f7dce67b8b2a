/*
 * Response to claiming a friend prize, carrying a resource amount and the friendship prize data
 * returned by the server.
 */
using BoardKings.Economy;
using BoardKings.Game.Communication;
using BoardKings.LoginSettings;

namespace BK.FriendConnector {
    public class ServerResponseClaimFriendPrize : BaseServerPlayerResourceResponse {

        public BKResource DeltaResources { get; set; }

        public FriendshipPrizeData FriendshipPrizeData { get; set; }

    }
}
