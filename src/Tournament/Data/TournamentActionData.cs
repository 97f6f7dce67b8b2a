namespace BoardKings.Tournament.Data
{
    /// <summary>
    /// One scored action with the player's score and leaderboard eligibility after it.
    /// </summary>
    public class TournamentActionData
    {
        public TournamentAction TournamentAction { get; set; }
        public long TournamentScore { get; set; }
        public string TournamentId { get; set; }
        public bool InTournamentLeaderboard { get; set; }
    }
}
