/*
 * Records a popup opening as Popup_Opened, passing only the popup type to the popup base event.
 */
using BoardKings.GUI.Popup;

namespace BoardKings.Analytics.Events
{
    public class BKAnalyticsEventPopupOpened : BaseBKAnalyticsPopupEvent
    {
        public BKAnalyticsEventPopupOpened(PopupType popupType) : base(popupType, "Popup_Opened")
        {
        }
    }
}
