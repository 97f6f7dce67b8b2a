/*
 * Get_Box event built on the avatar data base class. It adds the machine id, the gem price, the
 * refresh timer and the item's slot in the machine. The slot comes from a Unity Vector3 and is
 * turned into one-based row, column and depth numbers. JsonProperty writes the machine id under
 * the key VMID.
 */
using BoardKings.Economy;
using BoardKings.Gatcha;
using Newtonsoft.Json;
using UnityEngine;

namespace BoardKings.Analytics.Events
{
    public class BKAnalyticsEventVendingMachineGetBox : BaseBKAnalyticsAvatarData
    {
        public BKAnalyticsEventVendingMachineGetBox(string vendingMachineId, GatchaBoxType gatchaBoxType,
            bool isPersonalized, string themeName, Vector3 itemLocation, int priceInGems, int refreshTimer,
            PurchaseItemType itemUtilityType, long itemUtilityAmount,
            BKAnalyticsAvatarData analyticsAvatarData) : base(
            "Get_Box", gatchaBoxType, isPersonalized, themeName, itemUtilityType, itemUtilityAmount, analyticsAvatarData)
        {
            VendingMachineId = vendingMachineId;
            // Each coordinate is cast to int, which truncates toward zero, and then shifted to
            // one-based. The y axis gives the row, x the column and z the depth. Example: (2, 0,
            // 1) gives row 1, column 3, depth 2, and a y of 1.7 becomes row 2.
            ItemRow = (int)itemLocation.y + 1;
            ItemColumn = (int)itemLocation.x + 1;
            ItemDepth = (int)itemLocation.z + 1;
            PriceGems = priceInGems;
            RefreshTimer = refreshTimer;
        }

        [System.ComponentModel.DefaultValue(null)]
        [JsonProperty("VMID")]
        public string VendingMachineId { get; private set; }
        
        public int ItemRow { get; private set; }
        
        public int ItemColumn { get; private set; }
        
        public int ItemDepth { get; private set; }
        
        public int PriceGems { get; private set; }
        
        public int RefreshTimer { get; private set; }
    }
}
