/*
 * TournamentClaim session event recording the rank, points, prizes and id of the tournament being
 * claimed. The trial type is turned into its analytics string, and when the caller gives none it
 * defaults to Tournament. Tier and leaderboard id have public setters and stay null unless the
 * caller assigns them after construction.
 */
using System.Collections.Generic;
using BoardKings.Challenge.Data;
using BoardKings.PlayerTrial.Data;

namespace BoardKings.Analytics.Events
{
    public class BKAnalyticsEventTournamentClaim : BaseBKAnalyticsSessionEvent
    {
        public BKAnalyticsEventTournamentClaim(int tournamentRank, int tournamentPoints, Dictionary<GiftingValuablesType, long> prizeDictionary, string tournamentId, TrialTypes trialType = TrialTypes.Tournament) : base("TournamentClaim")
        {
            PreviousTournamentRank = tournamentRank;
            PreviousTournamentPoints = tournamentPoints;
            // Stores the caller's dictionary instance rather than a new one, so later changes the
            // caller makes to it also appear here.
            PrizeTypeAmount = prizeDictionary;
            PreviousTournamentID = tournamentId;
            TournamentType = AnalyticsUtils.TrialTypeAnalyticsString(trialType);
        }
        
        public int PreviousTournamentRank { get; private set; }
        
        public int PreviousTournamentPoints { get; private set; }

        /// <summary>
        /// Not set by the constructor; null until assigned.
        /// </summary>
        [System.ComponentModel.DefaultValue(null)]
        public string PreviousTournamentTier { get; set; }
        
        public Dictionary<GiftingValuablesType, long> PrizeTypeAmount { get; private set; }
        
        public string PreviousTournamentID { get; private set; }

        [System.ComponentModel.DefaultValue(null)]
        public string PreviousTournamentLeaderBoardID { get; set; }
        
        /// <summary>
        /// Public setter, so a caller can overwrite the string produced by AnalyticsUtils.
        /// </summary>
        public string TournamentType { get; set; }
    }
}
