/*
 * Records a closed promotion popup with its id, trigger and trigger data.
 */
using System.ComponentModel;
using BoardKings.Navigation;

using Newtonsoft.Json;

namespace BoardKings.Analytics.Events
{
	public class BKAnalyticsEventClosePromotion : BaseBKAnalyticsSessionEvent
	{
		public BKAnalyticsEventClosePromotion(NavigationActionType? actionType, string promoPopupID, PromotionTriggerByType triggeredBy, string promoData) : base("Promo_Popup_Closed")
		{
			// ActionType stays null unless a navigation action was given, then takes that enum's
			// name.
			ActionType = null;
			if (actionType.HasValue)
			{
				ActionType = actionType.Value.ToString();
			}
			PromoPopupID = promoPopupID;
			TriggeredBy = triggeredBy.ToString();
			TriggeredByData = promoData;
		}

		[DefaultValue(null)]
		public string ActionType { get; private set; }

		public string PromoPopupID { get; private set; }

		public string TriggeredBy { get; private set; }

		[DefaultValue(null)]
		public string TriggeredByData { get; private set; }
	}
}
