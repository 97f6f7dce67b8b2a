/*
 * Records one step of an in-app purchase as an InApp_Purchase session event. The constructor
 * copies its arguments into read-only properties and stores enums as their names. The MixPanel and
 * Jdp view comes from the inherited JSON round trip, so it reports every public property except
 * those left at their default value. Facebook and AppsFlyer instead get a small hand-built Sale
 * dictionary, and only when the action is Approve. For any other action both of those return null.
 */
using BoardKings.Billing.Analytics;
using BoardKings.Analytics.Events;
using BoardKings.Economy;
using BoardKings.GUI.Shop.Communication.Signals;
using Newtonsoft.Json;
using System.ComponentModel;
using System.Collections.Generic;
namespace Analytics.Events
{
    public class BKAnalyticsInAppPurchaseEvent : BaseBKAnalyticsSessionEvent
    {
        private const string FB_ANALYTICS_EVENT_NAME = "Sale";
        private const string EVENT_VALUE_ATTRIBUTE = "Value";

        private const string APPSFLYER_CURRENCY_VALUE = "USD";
        private const string APPSFLYER_KEY_CURRENCY = "af_currency";
        private const string APPSFLYER_KEY_AMOUNT = "af_quantity";
        private const string APPSFLYER_KEY_REVENUE = "af_revenue";

        public string ActionType { get; private set; }
        public string InfraTransactionID { get; private set; }
        public string VendorTransactionID { get; private set; }

        public long? ItemAmount { get; private set; }
        public string JellyPackageID { get; private set; }
        public string VendorPackageID { get; private set; }
        public int ItemPrice { get; private set; }
        public string SrcScene { get; private set; }
        public string ItemType { get; private set; }
        public string TriggeredBy { get; private set; }
        [DefaultValue(null)]
        public string TriggerData { get; private set; }
        /// <summary>
        /// Kept as the enum so the Approve checks compare values rather than the ActionType string;
        /// being private, it stays out of the JSON.
        /// </summary>
        private readonly InAppEventActionType _actionType;
        [DefaultValue(null)]
        public string Sale { get; private set; }
        [DefaultValue(0)]
        public int SaleAmount { get; private set; }
        [DefaultValue(null)]
        public string InAppData { get; private set; }

        /// <summary>
        /// Written into the JSON as a nested object; a null dictionary is omitted.
        /// </summary>
        public Dictionary<PurchaseItemType, long> ItemTypeAmount { get; private set; }

        public int PackageOfferTimeLeft { get; private set; }
        /// <summary>
        /// Omitted from the JSON when false, since the serializer drops default values.
        /// </summary>
        [DefaultValue(false)]public bool AfterPurchaseParty { get; private set; }

        public BKAnalyticsInAppPurchaseEvent(int saleAmount, string triggerData, string infraTransactionID, string vendorPackageID, string inAppData, InAppEventSrcSceneType srcScene, 
                                             long? itemAmount, InAppEventActionType actionType, int itemPrice, string jellyPackageID, PurchaseTriggerType triggeredBy, 
                                             string itemType, string sale, string vendorTransactionID, Dictionary<PurchaseItemType, long> itemTypeAmount, int packageOfferTimeLeft,
                                             bool hasAfterParty)
                                             : base("InApp_Purchase")
        {
            SaleAmount = saleAmount;
            TriggerData = triggerData;
            InfraTransactionID = infraTransactionID;
            VendorPackageID = vendorPackageID;
            InAppData = inAppData;
            SrcScene = srcScene.ToString();

            ItemAmount = itemAmount;
            _actionType = actionType;
            ActionType = actionType.ToString();
            ItemPrice = itemPrice;
            JellyPackageID = jellyPackageID;
            TriggeredBy = triggeredBy.ToString();
            ItemType = itemType;
            Sale = sale;
            VendorTransactionID = vendorTransactionID;
            ItemTypeAmount = itemTypeAmount;
            PackageOfferTimeLeft = packageOfferTimeLeft;
            AfterPurchaseParty = hasAfterParty;
        }

        public override Dictionary<string, object> FacebookDictionaryRepresentation()
        {
            // Any action other than Approve yields null, so Facebook gets no entry for it.
            if (_actionType != InAppEventActionType.Approve)
            {
                return null;
            }

            // The price goes under Value, with the shared EventName key set to Sale; e.g. an
            // ItemPrice of 499 gives { EventName: Sale, Value: 499 }.
            Dictionary<string, object> rootDictionary = new Dictionary<string, object>
            {
                { EVENT_NAME_ATTRIBUTE, FB_ANALYTICS_EVENT_NAME },
                { EVENT_VALUE_ATTRIBUTE, ItemPrice }
            };

            return rootDictionary;
        }

        public override Dictionary<string, object> AppsFlyerDictionaryRepresentation()
        {
            // Same Approve-only gate as the Facebook view.
            if (_actionType != InAppEventActionType.Approve)
            {
                return null;
            }

            // Currency is always reported as USD and revenue is ItemPrice as given; af_quantity
            // carries ItemAmount, which stays null when no amount was supplied.
            Dictionary<string, object> rootDictionary = new Dictionary<string, object>
            {
                { EVENT_NAME_ATTRIBUTE, FB_ANALYTICS_EVENT_NAME },
                { APPSFLYER_KEY_CURRENCY, APPSFLYER_CURRENCY_VALUE },
                { APPSFLYER_KEY_REVENUE, ItemPrice },
                { APPSFLYER_KEY_AMOUNT, ItemAmount }
            };

            return rootDictionary;
        }
    }
}
