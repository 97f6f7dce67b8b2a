/*
 * After_Purchase_Party_End session event summarising what the after-purchase party handed out,
 * tied to the purchase by its transaction and package IDs. For each of coins, gems and rolls it
 * holds a claim count and a total amount given. The constructor's argument order interleaves
 * these, so match arguments by name rather than by position. Any total of zero is dropped from the
 * serialized event.
 */
using System.ComponentModel;
using Newtonsoft.Json;

namespace BoardKings.Analytics.Events
{
    public class BKAnalyticsPartyEndedEvent : BaseBKAnalyticsSessionEvent
    {
        public string InfraTransactionID { get; set; }
        public string JellyPackageID { get; set; }
        [DefaultValue(0)]
        public int TotalBunnyClaimsCoins { get; set; }
        [DefaultValue(0)]
        public int TotalBunnyClaimsGems { get; set; }
        [DefaultValue(0)]
        public int TotalBunnyClaimsRolls { get; set; }
        /// <summary>
        /// Coins given is a long, unlike the int claim counts and the other totals.
        /// </summary>
        [DefaultValue(0)]
        public long TotalBunnyGivenCoins { get; set; }
        [DefaultValue(0)]
        public int TotalBunnyGivenGems { get; set; }
        [DefaultValue(0)]
        public int TotalBunnyGivenRolls { get; set; }

        public BKAnalyticsPartyEndedEvent(string transactionId, string jellyPackageId, int coinClaims, long totalCoinsGiven, int gemClaims, int totalGemsGiven, int rollClaims, int totalRollsGiven)
        : base("After_Purchase_Party_End")
        {
            InfraTransactionID = transactionId;
            JellyPackageID = jellyPackageId;
            TotalBunnyClaimsCoins = coinClaims;
            TotalBunnyGivenCoins = totalCoinsGiven;
            TotalBunnyClaimsGems = gemClaims;
            TotalBunnyGivenGems = totalGemsGiven;
            TotalBunnyClaimsRolls = rollClaims;
            TotalBunnyGivenRolls = totalRollsGiven;
        }
    }
}
