/*
 * Server request naming the tournament whose prize list is asked for.
 */
using BoardKings.Game.Communication;

namespace BoardKings.Tournament.Communication
{
    public class ServerRequestTournamentPrizes : BaseServerRequest
    {
        public string TournamentId { get; set; }
    }
}
