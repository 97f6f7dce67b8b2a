/*
 * Records a popup closing as Popup_Closed through the popup base event, adding the PopupActionType
 * member name as the action taken.
 */
using BoardKings.GUI.Popup;

namespace BoardKings.Analytics.Events
{
    public class BKAnalyticsEventPopupClosed : BaseBKAnalyticsPopupEvent
    {
        public BKAnalyticsEventPopupClosed(PopupType popupType, PopupActionType actionType) : base(popupType, "Popup_Closed")
        {
            PopupActionTaken = actionType.ToString();
        }

        public string PopupActionTaken { get; private set; }
    }
}
