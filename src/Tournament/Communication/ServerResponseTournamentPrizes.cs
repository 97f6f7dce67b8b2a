using System.Collections.Generic;
using BoardKings.Game.Communication;
using BoardKings.PlayerTrial.Data;

namespace BoardKings.Tournament.Communication
{
    /// <summary>
    /// The prizes per leaderboard position, the prize theme and the leaderboard they belong to.
    /// </summary>
    public class ServerResponseTournamentPrizes : BaseServerResponse
    {
        public List<LeaderboardPositionPrize<GiftingValuablesType>> PositionPrizes { get; set; }
        public byte? ThemeId { get; set; }
        public string LeaderBoardId { get; set; }
    }
}
