/*
 * Summarises one store visit as the Store_Close session event. The constructor copies the trigger
 * name, the free-form trigger data and the totals from ShoppingStatisticsData. Those totals are
 * the gems spent, the item count, and the rolls, coins and gems granted. All setters are private,
 * so the values are fixed once the event is built.
 */
using System.ComponentModel;
using BoardKings.GUI.Shop;
using BoardKings.GUI.Shop.Communication.Signals;

namespace BoardKings.Analytics.Events
{
    public class BKAnalyticsEventStoreClosed : BaseBKAnalyticsSessionEvent
    {
        public BKAnalyticsEventStoreClosed(PurchaseTriggerType purchaseTrigger,
            ShoppingStatisticsData shoppingStatisticsData, string triggeredByData) : base("Store_Close")
        {
            TriggeredBy = purchaseTrigger.ToString();
            // shoppingStatisticsData is dereferenced, so it must not be null; gems spent come from
            // ResourcesSpent, while the bought totals below come from GrantedResources.
            PriceGems = shoppingStatisticsData.ResourcesSpent.PremiumCurrency;
            TotalItemsBought = shoppingStatisticsData.ItemsPurchased;
            // Rolls bought are read from the granted Energy amount and coins bought from the
            // granted Keys amount.
            TotalRollsBought = shoppingStatisticsData.GrantedResources.Energy;
            TotalCoinsBought = shoppingStatisticsData.GrantedResources.Keys;
            TotalGemsBought = shoppingStatisticsData.GrantedResources.PremiumCurrency;
            TriggeredByData = triggeredByData;
        }

        public string TriggeredBy { get; private set; }
        
        [DefaultValue(0)]
        public long PriceGems { get; private set; }
        
        [DefaultValue(0)]
        public int TotalItemsBought { get; private set; }
        
        [DefaultValue(0)]
        public int TotalRollsBought { get; private set; }
        
        [DefaultValue(0)]
        public long TotalCoinsBought { get; private set; }
        
        [DefaultValue(0)]
        public int TotalGemsBought { get; private set; }

        /// <summary>
        /// Defaults to null because the caller may pass no extra trigger data.
        /// </summary>
        [DefaultValue(null)]
        public string TriggeredByData { get; private set; }
    }
}
