/*
 * Request body for buying a box, naming it by buy token with an optional debug avatar id.
 */
using BoardKings.Game.Communication;

namespace BoardKings.Gatcha.Communication
{
    public class ServerRequestBuyGatcha : BaseServerResourceRequest
    {
        public string BuyToken { get; set; }

        public int? DebugAvatarId { get; set; }
    }
}
