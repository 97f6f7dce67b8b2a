/*
 * Server request carrying only the id of the tournament whose prize is collected.
 */
using BoardKings.Game.Communication;

namespace BoardKings.Tournament.Communication
{
    public class ServerRequestCollectTournamentPrize : BaseServerRequest
    {
        public string TournamentId { get; set; }
    }
}
