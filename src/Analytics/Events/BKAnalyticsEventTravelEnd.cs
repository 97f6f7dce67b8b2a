/*
 * Travel_End session event whose constructor sets only the travel id. Every other field is public
 * and is filled in by the caller after construction. Counters left unset stay 0 and flags stay
 * false. The landmark counts and the tournament points map are nullable, so they stay null when
 * not assigned, which keeps "not reported" apart from a real zero.
 */
using System.Collections.Generic;
using System.ComponentModel;

namespace BoardKings.Analytics.Events
{
    public class BKAnalyticsEventTravelEnd : BaseBKAnalyticsSessionEvent
    {
        public int TravelId;
        public int TravelRolls;
        public string RemoteUserId;
        public int RemotePLevel;
        public string TriggeredBy;
        
        [DefaultValue(0)]
        public long TotalCoinsEarned;
        
        [DefaultValue(0)]
        public long TotalCashEarned;
        
        [DefaultValue(0)]
        public int TotalGemsEarned;
        
        [DefaultValue(false)]
        public bool TravelEnterJail;
        
        public int TravelDuration;
        
        [DefaultValue(false)]
        public bool TravelPaused;
        
        [DefaultValue(0)]
        public int TotalAttacks;
        
        [DefaultValue(0)]
        public int TotalTakeOvers;
        
        [DefaultValue(0)]
        public int BuildingsDestroyed;
        
        [DefaultValue(0)]
        public int BuildingsDamaged;
        
        [DefaultValue(0)]
        public int TravelPiggyBankScore;
        
        [DefaultValue(0)]
        public long TravelPiggyBankEarned;
        
        [DefaultValue(0)]
        public int RemoteUserPoliceBalance;
        
        [DefaultValue(0)]
        public int TravelIncomeBonus;
        
        [DefaultValue(0)]
        public int JailedAmount;
        
        [DefaultValue(0)]
        public int GemsPaidInJail;

        /// <summary>
        /// Unlike the counters above, the landmark counts are nullable, so an unreported figure is
        /// null rather than 0.
        /// </summary>
        [DefaultValue(null)]
        public int? TotalLandmarksDamaged;
        
        [DefaultValue(null)] 
        public int? TotalLandmarksDestroyed;
        
        [DefaultValue(null)]
        public int? TotalLandmarksOwned;
        
        /// <summary>
        /// Null unless the caller assigns a map from string keys to point amounts.
        /// </summary>
        [DefaultValue(null)]
        public Dictionary<string, int> TournamentPointsDistribution;
        
        /// <summary>
        /// Only TravelId is required here; assign the remaining fields on the instance afterwards.
        /// </summary>
        public BKAnalyticsEventTravelEnd(int travelId) : base("Travel_End")
        {
            TravelId = travelId;
        }
    }
}
