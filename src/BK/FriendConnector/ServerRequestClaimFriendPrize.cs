/*
 * Request body that names the friendship prize to claim by its id.
 */
using BoardKings.Game.Communication;

namespace BK.FriendConnector {
    public class ServerRequestClaimFriendPrize : BaseServerResourceRequest {
        public string PrizeId { get; set; }
    }
}
