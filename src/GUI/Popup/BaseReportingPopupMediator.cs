/*
 * Adds analytics for opening and closing to the popup mediator: showing the popup sends an opened
 * event, and subclasses call ReportClosed with the action taken. Both event builders are virtual
 * so a popup can send other event types, and both tag the event with the view's TriggerName.
 */
using BoardKings.Analytics;
using BoardKings.Analytics.Events;
using strange.extensions.injector.api;

namespace BoardKings.GUI.Popup
{
	public abstract class BaseReportingPopupMediator : BasePopupMediator
	{
		[Inject]
		public IBKAnalyticsManager BKAnalyticsManager { get; private set; }

		protected override void OnPopupShown(PopupView source)
		{
			base.OnPopupShown(source);
			ReportOpened();
		}

		protected virtual BaseBKAnalyticsSessionEvent GeneratePopupAnalyticsOpenEvent()
		{
			return new BKAnalyticsEventPopupOpened(PopupType)
			{
				TriggeredBy = MediatedBasePopupView.TriggerName
			};
		}

		protected virtual BaseBKAnalyticsSessionEvent GeneratePopupAnalyticsCloseEvent(PopupActionType popupActionType)
		{
			return new BKAnalyticsEventPopupClosed(PopupType, popupActionType)
			{
				TriggeredBy = MediatedBasePopupView.TriggerName
			};
		}

		protected void ReportOpened()
		{
			var analyticsEvent = GeneratePopupAnalyticsOpenEvent();

			SafeReportAnalytics(analyticsEvent);
		}

		/// <summary>
		/// Uses Cancel when the caller gives no action.
		/// </summary>
		protected void ReportClosed(PopupActionType popupActionType = PopupActionType.Cancel)
		{
			var analyticsEvent = GeneratePopupAnalyticsCloseEvent(popupActionType);

			SafeReportAnalytics(analyticsEvent);
		}

		private void SafeReportAnalytics(BaseBKAnalyticsSessionEvent analyticsEvent)
		{
			// Session events are sent only while a session is active; otherwise the same event
			// goes out as anonymous.
			if (BKAnalyticsManager.IsInSession)
			{
				BKAnalyticsManager.SendSessionEvent(analyticsEvent);
			}
			else
			{
				BKAnalyticsManager.SendAnonymousEvent(analyticsEvent);
			}
		}
	}
}
