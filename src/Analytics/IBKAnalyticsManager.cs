/*
 * Contract for sending analytics events and for tracking sessions and travels. Begin and End calls
 * bracket a session or a travel. Each End call returns a statistics object of the same type as
 * SessionStatistics or TravelStatistics.
 */
using System.Collections.Generic;
using BoardKings.Analytics.Events;
using BoardKings.Analytics.Events.Preloading;
using BoardKings.Mingleboard.Data;

namespace BoardKings.Analytics
{
	public interface IBKAnalyticsManager
	{
		BKSessionStatistics SessionStatistics { get; }
		BKTravelStatistics TravelStatistics { get; }
		bool IsInSession { get; }
		bool IsInTravel { get; }
		void ReinitializeAnonymousTracking();

		/// <summary>
		/// Each Send method takes its own event base type, so an event's class decides which send
		/// path it can use.
		/// </summary>
		void SendSessionEvent(BaseBKAnalyticsSessionEvent bkAnalyticsEven);
		void SendAnonymousEvent(BaseBKAnalyticsEvent bkAnalyticsEvent);
		void SendPreloadingEvent(BaseBKPreloadAnalyticsEvent bkPreloadAnalyticsEvent);
		void SendPeopleUpdate(BKAnalyticsComplexPeopleUpdateEvent bkComplexPeopleUpdateEvent);

		void BeginSession();
		BKSessionStatistics EndSession(bool isQuit);

		void BeginTravel(TravelType travelType, bool isSuggested = false);
		/// <summary>
		/// Starts a travel without a TravelType or suggested flag, unlike BeginTravel.
		/// </summary>
		void BeginSilentTravel();
		BKTravelStatistics EndTravel(bool isPaused);

		void SendPromotionFailEvent(string promotionId, PromotionFailReasonType reasonType,string failReasonDescription);

		void ApplyServerSessionCommonProperties(IDictionary<string, object> serverCommonProperties);
		void ApplyServerSessionStartProperties(IDictionary<string, object> sessionStartProperties);
		void Flush();
	}
}
