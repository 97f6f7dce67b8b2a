/*
 * Server response that returns the player's resources and quest item balance after a purchase, on
 * top of the base response fields.
 */
using BoardKings.Game.Communication;
using BoardKings.Economy;

namespace BoardKings.Layouts
{
    public class ServerResponseBuyQuestItems : BaseServerResponse
    {
        public BKResource CurrentResources
        {
            get;
            set;
        }

        public int NewQuestItemBalance
        {
            get;
            set;
        }
    }
}
