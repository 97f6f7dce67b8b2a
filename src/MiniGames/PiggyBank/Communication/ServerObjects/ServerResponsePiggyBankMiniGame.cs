/*
 * Server response with the resources gained from the piggy bank and the board owner's resulting
 * resources after the steal.
 */
using BoardKings.Economy;
using BoardKings.Game.Communication;

namespace BoardKings.MiniGames.PiggyBank.Communication.ServerObjects
{
    public class ServerResponsePiggyBankMiniGame : BaseServerPlayerResourceResponse
    {
        public BKResource PiggyBankStealGainResources { get; set; }
        public BKResource BoardOwnerResources { get; set; }
    }
}
