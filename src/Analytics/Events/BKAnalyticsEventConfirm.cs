/*
 * Records a confirm popup's answer, using the popup's own analytics name as the event name.
 */
using Newtonsoft.Json;

namespace BoardKings.Analytics.Events
{
	public class BKAnalyticsEventConfirm : BaseBKAnalyticsSessionEvent
	{
		public BKAnalyticsEventConfirm(string confirmPopupAnalyticsName, bool confirmed)
			: base(confirmPopupAnalyticsName)
		{
			Confirmed = confirmed;
		}

		public bool Confirmed { get; set; }
	}
}
