/*
 * Records a store purchase as the Store_Acquire session event and builds a reduced dictionary for
 * the Facebook and AppsFlyer outputs. The constructor stores the readable item type string for the
 * main payload. It also keeps the raw PurchaseItemType enum in a private property, which the
 * switch below needs. Both overrides go through the same helper, so the two outputs always match:
 * null during the tutorial, for item types other than Keys and Energy, or when the amount is not
 * positive. Otherwise the result is a one-entry event with the amount and gem price.
 */
using System.Collections.Generic;
using BoardKings.Economy;
using BoardKings.GUI.Shop;
using Newtonsoft.Json;

namespace BoardKings.Analytics.Events
{
    public class BKAnalyticsEventStoreAcquire : BaseBKAnalyticsSessionEvent
    {
        private const string COINS_PURCHASED_EVENT_NAME = "CoinsBought";
        private const string ROLLS_DICE_PURCHASED_EVENT_NAME = "RollsDiceBought";
        
        public BKAnalyticsEventStoreAcquire(string itemId, int itemSize, PurchaseItemType itemType, 
            PurchaseItemSourceType triggeredBy, int priceGems, long itemAmount, bool isInTutorial) : base("Store_Acquire")
        {
            ItemId = itemId;
            ItemSize = itemSize;
            // The public ItemType is the analytics string, and the next line keeps the enum so
            // that the switch in NonMixPanelDictionaryRepresentation can match on it.
            ItemType = AnalyticsUtils.TranslatePurchaseItemTypeToAnalytics(itemType);
            _itemType = itemType;
            PriceGems = priceGems;
            TriggeredBy = triggeredBy.ToString();
            ItemAmount = itemAmount;
            IsInTutorial = isInTutorial;
        }

        public string ItemId { get; set; }

        public string ItemType { get; set; }
        
        public int ItemSize { get; set; }
        
        [System.ComponentModel.DefaultValue(0)]
        public int PriceGems { get; set; }
        
        public string TriggeredBy { get; set; }
        
        public long ItemAmount { get; set; }

        /// <summary>
        /// Private, so it holds the enum only for the switch and is not one of the event's public
        /// fields.
        /// </summary>
        private PurchaseItemType _itemType { get; set; }
        
        public bool IsInTutorial { get; set; }

        public override Dictionary<string, object> FacebookDictionaryRepresentation()
        {
            return NonMixPanelDictionaryRepresentation();
        }

        public override Dictionary<string, object> AppsFlyerDictionaryRepresentation()
        {
            return NonMixPanelDictionaryRepresentation();
        }

        private Dictionary<string, object> NonMixPanelDictionaryRepresentation()
        {
            // Purchases made inside the tutorial produce no Facebook or AppsFlyer event at all.
            if (IsInTutorial)
            {
                return null;
            }

            // Only Keys and Energy purchases map to named events; every other item type returns
            // null.
            switch (_itemType)
            {
                case PurchaseItemType.Keys:
                    return AddSpecificItemEvent(COINS_PURCHASED_EVENT_NAME);
                case PurchaseItemType.Energy:
                    return AddSpecificItemEvent(ROLLS_DICE_PURCHASED_EVENT_NAME);
                default:
                    return null;
            }
        }

        private Dictionary<string, object> AddSpecificItemEvent(string eventName)
        {
            // A zero or negative amount yields null, so an empty purchase is not reported.
            if (ItemAmount <= 0)
            {
                return null;
            }

            var addedEventDictionary = new Dictionary<string, object>();

            // Example: a Keys purchase of 500 for 20 gems gives the name CoinsBought, ItemAmount
            // "500" as a string, and Value 20 as a float.
            addedEventDictionary[EVENT_NAME_ATTRIBUTE] = eventName;
            addedEventDictionary["ItemAmount"] = ItemAmount.ToString();
            addedEventDictionary["Value"] = (float) PriceGems;
            return addedEventDictionary;
        }
    }
}
