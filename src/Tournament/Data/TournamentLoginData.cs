/*
 * Plain settable properties with no logic, so each value stays as set. The times are in whole
 * seconds. ThemeId is nullable, and the reference members Campaign and TournamentBundleData may be
 * null when not given.
 */
namespace BoardKings.Tournament.Data
{
    /// <summary>
    /// The running tournament as the login response describes it.
    /// </summary>
    public class TournamentLoginData
    {
        public string TournamentId { get; set; }
        public long TournamentScore { get; set; }
        public int TournamentMinimumScore { get; set; }
        public string TournamentDescription { get; set; }
        public int TournamentRemainingTimeInSeconds { get; set; }
        public int ShowTournamentBarTimerInSeconds { get; set; }
        public bool InTournamentLeaderboard { get; set; }
        public TournamentCampaign Campaign { get; set; }
        public int DamageType { get; set; }
        public int OccupyType { get; set; }
        public byte? ThemeId { get; set; }
        public TournamentBundleData TournamentBundleData { get; set; }
    }
}
