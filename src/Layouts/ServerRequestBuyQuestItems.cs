/*
 * Server request for buying quest items, carrying the price the client expects to pay.
 */
using BoardKings.Game.Communication;

namespace BoardKings.Layouts
{
    public class ServerRequestBuyQuestItems : BaseServerRequest
    {
        public int ExpectedPrice
        {
            get;
            set;
        }
    }
}
