/*
 * Reply to a refresh-offer purchase, holding the cops' positions and an optional next offer price.
 */
using System.Collections.Generic;
using BoardKings.Economy;
using BoardKings.Game.Communication;

namespace Police.Communication
{
    public class ServerResponseBuyPoliceRefreshOffer : BaseServerPlayerResourceResponse
    {
        public List<byte> CopsPositions { get; set; }
        public int? CopOfferPrice { get; set; }
    }
}
