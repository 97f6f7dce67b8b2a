/*
 * After_Purchase_Party_Start session event reporting how many coins, gems and rolls were added to
 * the party pool for a purchase.
 */
using System.ComponentModel;

namespace BoardKings.Analytics.Events
{
    public class BKAnalyticsPartyStartedEvent : BaseBKAnalyticsSessionEvent
    {
        public string InfraTransactionID { get; set; }
        public string JellyPackageID { get; set; }
        [DefaultValue(null)]
        public long? TotalCoinsEarned { get; set; }
        [DefaultValue(null)]
        public int? TotalGemsEarned { get; set; }
        [DefaultValue(null)]
        public int? TotalRollsEarned { get; set; }

        public BKAnalyticsPartyStartedEvent(string transactionId, string jellyPackageId, long? coinsAddedToPool, int? gemsAddedToPool, int? rollsAddedToPool)
        : base("After_Purchase_Party_Start")
        {
            InfraTransactionID = transactionId;
            JellyPackageID = jellyPackageId;
            // Zero becomes null so the field is omitted, because for a nullable only null counts
            // as the default. E.g. 0 coins drops TotalCoinsEarned, 500 writes 500, and null passes
            // through unchanged.
            TotalCoinsEarned = coinsAddedToPool == 0 ? null : coinsAddedToPool;
            TotalGemsEarned = gemsAddedToPool == 0 ? null : gemsAddedToPool;
            TotalRollsEarned = rollsAddedToPool == 0 ? null : rollsAddedToPool;
        }
    }
}
