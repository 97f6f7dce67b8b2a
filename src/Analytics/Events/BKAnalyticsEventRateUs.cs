/*
 * Records a rate-us popup result as User_Rating with an optional rating and the
 * PopupRateUsActionType member name. Unlike most events here, both properties have public setters.
 */
using System.ComponentModel;
using BoardKings.GUI.Popup;

namespace BoardKings.Analytics.Events
{
    public class BKAnalyticsEventRateUs : BaseBKAnalyticsSessionEvent
    {
        public BKAnalyticsEventRateUs(int? ratingValue, PopupRateUsActionType popupRateUsActionType) : base("User_Rating")
        {
            RatingValue = ratingValue;
            ActionType = popupRateUsActionType.ToString();
        }

        [DefaultValue(null)]
        public int? RatingValue { get; set; }

        [DefaultValue(null)]
        public string ActionType { get; set; }
    }
}
