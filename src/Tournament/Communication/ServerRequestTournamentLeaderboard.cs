/*
 * Leaderboard request on the shared leaderboard base, narrowed to one tournament by its id.
 */
using BoardKings.Game.Communication.Leaderboards;

namespace BoardKings.Tournament.Communication
{
    public class ServerRequestTournamentLeaderboard : BaseServerRequestLeaderboard
    {
        public string TournamentId { get; set; }
    }
}
