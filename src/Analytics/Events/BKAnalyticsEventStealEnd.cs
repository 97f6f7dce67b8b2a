/*
 * Builds the Steal_End session event from the result of a steal: who was robbed, which choice was
 * taken and what resources were earned. The constructor copies every value into public fields and
 * turns enums into their names, so the finished event holds only plain data.
 */
using BoardKings.Economy;
using BoardKings.Mingleboard.Data;
using BoardKings.Player;

namespace BoardKings.Analytics.Events
{
    public class BKAnalyticsEventStealEnd : BaseBKAnalyticsSessionEvent
    {
        public string RemoteUserId;
        public int RemoteUserScore;
        public string RemoteUserType;
        public int StealChoiceId;
        public bool StoleFromKing;
        
        [System.ComponentModel.DefaultValue(0)]
        public long TotalCoinsEarned;
        
        [System.ComponentModel.DefaultValue(0)]
        public long TotalCashEarned;
        
        [System.ComponentModel.DefaultValue(0)]
        public long TotalGemsEarned;
        
        public int StealId;
        
        
        public BKAnalyticsEventStealEnd(int stealId, int stealIndex, bool stoleFromKing, BKResource earnedResources, BasePlayer remoteUser, TravelType remoteUserType)
            : base("Steal_End")
        {
            StealId = stealId;
            // Converts the zero-based choice index to a one-based id, so index 0 becomes choice 1.
            StealChoiceId = stealIndex + 1;
            // remoteUser is dereferenced here, so passing a null player throws.
            RemoteUserId = remoteUser.PublicPlayerId;
            RemoteUserScore = remoteUser.Score;
            RemoteUserType = remoteUserType.ToString();
            StoleFromKing = stoleFromKing;
            // The coins total is read from the resource's Keys amount; cash and gems come from
            // Cash and PremiumCurrency.
            TotalCoinsEarned = earnedResources.Keys;
            TotalCashEarned = earnedResources.Cash;
            TotalGemsEarned = earnedResources.PremiumCurrency;
        }
    }
}
