using BoardKings.Economy;
using BoardKings.Game.Communication;

namespace BoardKings.LevelUp.Communication
{
    /// <summary>
    /// Client request for the server to validate the client-side generated 'perk' that the player has selected.
    /// </summary>
    public class ServerRequestSelectUpgradePerk : BaseServerRequest
    {
        /// <summary>
        /// This identifies the chosen perk to the server.
        /// </summary>
        public string BuyToken { get; set; }
    }
}
