using System;

namespace BoardKings.Tournament.Data
{
    /// <summary>
    /// One tournament of a campaign; the start time is in Unix seconds.
    /// </summary>
    [Serializable]
    public class TournamentState
    {
        public string TournamentId { get; set; }
        public string TournamentName { get; set; }
        public long TournamentStartTime { get; set; }
        public bool PrizeClaimed { get; set; }
        public TournamentStateType State { get; set; }
    }
}
