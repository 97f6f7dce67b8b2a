/*
 * VM_Close session event summarising a vending machine visit: which machine, what opened it, how
 * many items were free or bought, gems spent, refresh timer and dice unlocked. The constructor
 * fixes all values and turns the trigger enum into its name. JsonProperty writes the machine id
 * under the key VMID.
 */
using BoardKings.Gatcha;
using Newtonsoft.Json;

namespace BoardKings.Analytics.Events
{
    public partial class BKAnalyticsEventVendingMachineClosed : BaseBKAnalyticsSessionEvent
    {
        public BKAnalyticsEventVendingMachineClosed(string vendingMachineId, OpenVendingMachineSourceType triggeredBy, int totalItemsFree, int totalItemsBought, int priceGems, int refreshTimer, int diceUnlocked) : base("VM_Close")
        {
            VendingMachineId = vendingMachineId;
            TriggeredBy = triggeredBy.ToString();
            TotalItemsFree = totalItemsFree;
            TotalItemsBought = totalItemsBought;
            PriceGems = priceGems;
            RefreshTimer = refreshTimer;
            DiceUnlocked = diceUnlocked;
        }

        /// <summary>
        /// Serialized by Newtonsoft under the name VMID instead of the property name.
        /// </summary>
        [JsonProperty("VMID")]
        [System.ComponentModel.DefaultValue(null)]
        public string VendingMachineId { get; private set; }
        
        /// <summary>
        /// Holds the name of the OpenVendingMachineSourceType member that opened the machine.
        /// </summary>
        public string TriggeredBy { get; private set; }

        [System.ComponentModel.DefaultValue(0)]
        public int TotalItemsFree { get; private set; }
        
        [System.ComponentModel.DefaultValue(0)]
        public int TotalItemsBought { get; private set; }
        
        [System.ComponentModel.DefaultValue(0)]
        public int PriceGems { get; private set; }
        
        [System.ComponentModel.DefaultValue(0)]
        public int RefreshTimer { get; private set; }
        
        [System.ComponentModel.DefaultValue(0)]
        public int DiceUnlocked { get; private set; }
    }
}
