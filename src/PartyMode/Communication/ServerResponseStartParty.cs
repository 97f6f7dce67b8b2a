/*
 * Server response to a start-party request, holding the party's collectible resources and the
 * visual settings for its bunnies.
 */
using BoardKings.Economy;
using BoardKings.Game.Communication;
using BoardKings.LoginSettings;

namespace BoardKings.PartyMode.Communication
{
    public class ServerResponseStartParty : BaseServerResponse
    {
        public ServerResponseStartParty()
        {
        }
        
        public BKResource CollectiblePartyResources { get; set; }
        
        public BunniesVisualSettings BunniesVisualSettings { get; set; }
    }
}
