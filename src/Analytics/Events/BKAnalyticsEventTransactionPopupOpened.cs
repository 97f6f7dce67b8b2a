/*
 * Transaction_Popup_Opened popup event that forwards only the popup type to the popup event base.
 */
using BoardKings.GUI.Popup;

namespace BoardKings.Analytics.Events
{
    public class BKAnalyticsEventTransactionPopupOpened : BaseBKAnalyticsPopupEvent
    {
        public BKAnalyticsEventTransactionPopupOpened(PopupType popupType) : base(popupType, "Transaction_Popup_Opened")
        {
        }
    }
}
