/*
 * Takes a server response for tournament handling.
 */
using BoardKings.Game.Communication;

namespace BoardKings.RemoteEventService
{
    public interface ITournamentResponseHandler
    {
        void HandleTournamentResponse(BaseServerResponse baseResponse);
    }
}
