/*
 * Records a landing on the piggy bank as PiggyBank_Land with the coins earned and a
 * caller-supplied trigger string stored as is.
 */
namespace BoardKings.Analytics.Events
{
    public class BKAnalyticsEventPiggyBankLand : BaseBKAnalyticsSessionEvent
    {
        public long TotalCoinsEarned;

        public string TriggeredBy;

        public BKAnalyticsEventPiggyBankLand(long totalCoinsEarned, string triggeredBy) : base("PiggyBank_Land")
        {
            TotalCoinsEarned = totalCoinsEarned;
            TriggeredBy = triggeredBy;
        }
    }
}
