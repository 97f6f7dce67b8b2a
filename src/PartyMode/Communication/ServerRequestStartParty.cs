/*
 * Server request to start party mode, carrying nothing beyond its base request.
 */
using BoardKings.Game.Communication;

namespace BoardKings.PartyMode.Communication
{
    public class ServerRequestStartParty : BaseServerRequest
    {
        public ServerRequestStartParty()
        {
            //Intentionally left empty.
        }
    }
}
