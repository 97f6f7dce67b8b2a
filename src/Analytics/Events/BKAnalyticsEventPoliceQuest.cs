/*
 * Records a police quest step as Police_Quest with the police cap, the gem price, and an optional
 * purchase result turned into a fixed action string.
 */
using System.ComponentModel;

namespace BoardKings.Analytics.Events
{
    public class BKAnalyticsEventPoliceQuest : BaseBKAnalyticsSessionEvent
    {
        private const string PURCHASED_SUCCEEDED_STRING = "purchasedSucceeded";
        private const string PURCHASED_FAILED_STRING = "purchasedFailed";

        public BKAnalyticsEventPoliceQuest(int policeCap, bool? purchasedSucceeded, int priceGems) : base("Police_Quest")
        {
            PoliceCap = policeCap;
            ActionType = null;

            // A null result leaves ActionType null. True gives purchasedSucceeded and false gives
            // purchasedFailed.
            if (purchasedSucceeded != null)
            {
                ActionType = purchasedSucceeded.Value ? PURCHASED_SUCCEEDED_STRING : PURCHASED_FAILED_STRING;
            }

            PriceGems = priceGems;
        }

        public int PoliceCap { get; private set; }

        [DefaultValue(null)]
        public string ActionType { get; private set; }

        public int PriceGems { get; private set; }
    }
}
