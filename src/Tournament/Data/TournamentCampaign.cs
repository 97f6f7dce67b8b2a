using System;
using System.Collections.Generic;

namespace BoardKings.Tournament.Data
{
    /// <summary>
    /// A campaign of tournaments: its tournaments, the actions that score, its texts and its end
    /// (Unix seconds).
    /// </summary>
    [Serializable]
    public class TournamentCampaign
    {
        public List<TournamentState> Tournaments { get; set; }
        public List<TournamentActionInfo> TournamentActionsInfo { get; set; }
        public TournamentDescriptionData TournamentDescriptionData { get; set; }
        public long EndEventTime { get; set; }
    }
}
