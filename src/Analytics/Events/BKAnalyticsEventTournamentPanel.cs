/*
 * Tournament_Panel session event that summarises one visit to the tournament panel. The
 * constructor fixes the view counters for each section and three state flags (claimed, completed,
 * coming up). Details of the current and previous tournament have public setters and nullable
 * types. They stay null unless the caller assigns them after construction, so a missing tournament
 * can be told apart from rank or points of zero.
 */
using BoardKings.Challenge.Data;
using BoardKings.GUI;

namespace BoardKings.Analytics.Events
{
    public class BKAnalyticsEventTournamentPanel : BaseBKAnalyticsSessionEvent
    {
        public BKAnalyticsEventTournamentPanel(int completedViews, int fullResultsViews, int futureTournamentViews, 
            int currentViews, int tournamentInformation, bool isClaimed, bool isCompleted, 
            bool isComingUp) : base("Tournament_Panel")
        {
            CompletedViews = completedViews;
            FullResultsViews = fullResultsViews;
            FutureTournamentViews = futureTournamentViews;
            CurrentViews = currentViews;
            TournamentInformation = tournamentInformation;
            IsClaimed = isClaimed;
            IsCompleted = isCompleted;
            IsComingUp = isComingUp;
        }

        /// <summary>
        /// Current-tournament details start as null and are filled in only when the caller has
        /// them.
        /// </summary>
        [System.ComponentModel.DefaultValue(null)]
        public string CurrentTournamentLeaderboardID { get; set; }
        
        /// <summary>
        /// Nullable so that "no rank" is null rather than rank 0.
        /// </summary>
        [System.ComponentModel.DefaultValue(null)]
        public int? CurrentTournamentRank { get; set; }

        [System.ComponentModel.DefaultValue(null)]
        public string CurrentTournamentTier { get; set; }
        
        /// <summary>
        /// The view counters below are fixed by the constructor and cannot be changed afterwards.
        /// </summary>
        public int CompletedViews { get; private set; }
        
        public int FullResultsViews { get; private set; }
        
        public int FutureTournamentViews { get; private set; }
        
        public int CurrentViews { get; private set; }
        
        public int TournamentInformation { get; private set; }
        
        /// <summary>
        /// Previous-tournament fields mirror those in the TournamentClaim event and stay null
        /// unless assigned.
        /// </summary>
        [System.ComponentModel.DefaultValue(null)]
        public string PreviousTournamentID { get; set; }
        
        [System.ComponentModel.DefaultValue(null)]
        public string PreviousTournamentLeaderBoardID { get; set; }
        
        [System.ComponentModel.DefaultValue(null)]
        public int? PreviousTournamentRank { get; set; }
        
        [System.ComponentModel.DefaultValue(null)]
        public string PreviousTournamentTier { get; set; }

        /// <summary>
        /// Nullable for the same reason as the rank: a missing value is not reported as 0 points.
        /// </summary>
        [System.ComponentModel.DefaultValue(null)]
        public int? PreviousTournamentPoints { get; set; }
        
        public bool IsClaimed { get; private set; }
        
        public bool IsCompleted { get; private set; }
        
        public bool IsComingUp { get; private set; }
    }
}
