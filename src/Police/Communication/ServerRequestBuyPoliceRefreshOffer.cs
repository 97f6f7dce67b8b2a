/*
 * Request to buy a police refresh offer, carrying the price the client expects to pay.
 */
using BoardKings.Economy;
using BoardKings.Game.Communication;

namespace Police.Communication
{
    public class ServerRequestBuyPoliceRefreshOffer : BaseServerResourceRequest
    {
        public int ExpectedPrice { get; set; }
    }
}
