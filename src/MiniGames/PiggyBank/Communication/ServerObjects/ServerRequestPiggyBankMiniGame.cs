/*
 * Server request carrying the player's steal percent, later read by travel analytics.
 */
using BoardKings.Game.Communication;

namespace BoardKings.MiniGames.PiggyBank.Communication.ServerObjects
{
    public class ServerRequestPiggyBankMiniGame : BaseServerResourceRequest
    {
        public float PlayerStealPercent;
    }
}
