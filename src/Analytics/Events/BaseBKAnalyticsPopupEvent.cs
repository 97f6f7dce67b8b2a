/*
 * Session event naming a popup type, with an optional TriggeredBy that is set after construction
 * and omitted while null; the event name comes from the caller.
 */
using System.ComponentModel;
using BoardKings.GUI.Popup;

namespace BoardKings.Analytics.Events
{
    public class BaseBKAnalyticsPopupEvent : BaseBKAnalyticsSessionEvent
    {
        public string PopupType { get; private set; }
        [DefaultValue(null)]
        public string TriggeredBy { get; set; }

        public BaseBKAnalyticsPopupEvent(PopupType popupType, string eventName)
        : base(eventName)
        {
            PopupType = popupType.ToString();
        }
    }
}
