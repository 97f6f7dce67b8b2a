/*
 * Records a promotion popup that failed to show as Promo_Popup_Failed. It stores the popup ID, the
 * trigger and the fail reason as enum member names, and an optional free-text description.
 */
using System.ComponentModel;

namespace BoardKings.Analytics.Events
{
    public class BKAnalyticsEventPromotionFail : BaseBKAnalyticsSessionEvent
    {
        public BKAnalyticsEventPromotionFail(string promotionId, PromotionTriggerByType trigger, PromotionFailReasonType failReasonType, string failReasonDescription) : base("Promo_Popup_Failed")
        {
            PromoPopupID = promotionId;
            TriggeredBy = trigger.ToString();
            FailReason = failReasonType.ToString();
            FailReasonDescription = failReasonDescription;
        }

        public string PromoPopupID { get; private set; }
        public string TriggeredBy { get; private set; }
        public string FailReason { get; private set; }

        /// <summary>
        /// The description may be null, which is its declared default.
        /// </summary>
        [DefaultValue(null)]
        public string FailReasonDescription { get; private set; }
    }
}
