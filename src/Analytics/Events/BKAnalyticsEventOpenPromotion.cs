/*
 * Records a promotion popup opening as Promo_Popup_Opened. It stores the popup ID, the
 * PromotionTriggerByType source as its member name, and the caller's promoData string unchanged as
 * TriggeredByData.
 */
namespace BoardKings.Analytics.Events
{
    public class BKAnalyticsEventOpenPromotion : BaseBKAnalyticsSessionEvent
    {
        public BKAnalyticsEventOpenPromotion(string promoPopupID, PromotionTriggerByType triggeredBy, string promoData)
            : base("Promo_Popup_Opened")
        {
            PromoPopupID = promoPopupID;
            TriggeredBy = triggeredBy.ToString();
            TriggeredByData = promoData;
        }

        public string PromoPopupID { get; private set; }
        public string TriggeredBy { get; private set; }
        public string TriggeredByData { get; private set; }
    }
}
