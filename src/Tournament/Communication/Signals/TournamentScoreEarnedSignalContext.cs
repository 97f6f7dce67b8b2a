using UnityEngine;

namespace BoardKings.Tournament.Communication.Signals
{
    /// <summary>
    /// Points just earned in the tournament, the new score, and where on the board they came from.
    /// </summary>
    public class TournamentScoreEarnedSignalContext
    {
        public long ScoreDelta { get; set; }
        public long Score { get; set; }
        public Vector3 EventLocation { get; set; }
    }
}
