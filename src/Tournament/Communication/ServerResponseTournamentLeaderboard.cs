using System.Collections.Generic;
using BoardKings.Game.Communication.Leaderboards;
using BoardKings.Player;
using BoardKings.Tournament.Data;

namespace BoardKings.Tournament.Communication
{
    /// <summary>
    /// The trial's standings, the time it has left and its campaign.
    /// </summary>
    public class ServerResponseTournamentLeaderboard : BaseServerResponseLeaderboard
    {
        public List<LeaderboardPlayer> Leaderboard { get; set; }
        public int TournamentRemainingTimeInSeconds { get; set; }
        public TournamentCampaign Campaign { get; set; }
    }
}
