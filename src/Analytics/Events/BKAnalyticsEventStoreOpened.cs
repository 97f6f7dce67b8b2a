/*
 * Store_Open session event that records what opened the store, as the trigger enum's name,
 * together with optional extra trigger data. Both values are fixed at construction.
 */
using BoardKings.GUI.Shop.Communication.Signals;

namespace BoardKings.Analytics.Events
{
    public class BKAnalyticsEventStoreOpened : BaseBKAnalyticsSessionEvent
    {
        public BKAnalyticsEventStoreOpened(PurchaseTriggerType triggeredBy, string triggeredByData) 
            : base("Store_Open")
        {
            TriggeredBy = triggeredBy.ToString();
            TriggeredByData = triggeredByData;
        }
        
        public string TriggeredBy { get; private set; }
        
        /// <summary>
        /// Left null when the caller supplies no extra data.
        /// </summary>
        [System.ComponentModel.DefaultValue(null)]
        public string TriggeredByData { get; private set; }
    }
}
