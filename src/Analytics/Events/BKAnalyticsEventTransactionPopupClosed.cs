/*
 * Transaction_Popup_Closed popup event. The popup type goes to the popup event base, and the
 * action taken is stored as its enum name. Price, amount and package id are stored unchanged.
 */
using BoardKings.GUI.Popup;

namespace BoardKings.Analytics.Events
{
    public class BKAnalyticsEventTransactionPopupClosed : BaseBKAnalyticsPopupEvent
    {
        public BKAnalyticsEventTransactionPopupClosed(PopupType popupType, PopupActionType actionType, float itemPrice, int itemAmount, string jellyPackageId) : base(popupType, "Transaction_Popup_Closed")
        {
            // Stored as the enum name, so renaming an enum member changes the logged value.
            PopupActionTaken = actionType.ToString();
            ItemPrice = itemPrice;
            ItemAmount = itemAmount;
            JellyPackageID = jellyPackageId;
        }

        public string PopupActionTaken { get; private set; }
        
        public float ItemPrice { get; private set; }
        
        public int ItemAmount { get; private set; }
        
        public string JellyPackageID { get; private set; }
    }
}
