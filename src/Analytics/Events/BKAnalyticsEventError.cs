/*
 * Carries an error message and numeric id as an Event_Error event; the id is what the configured
 * exclusion list matches against.
 */
using Newtonsoft.Json;

namespace BoardKings.Analytics.Events
{
	public class BKAnalyticsEventError : BaseBKAnalyticsSessionEvent
	{
		public BKAnalyticsEventError(string errorMessage, int errorId) :
			base("Event_Error")
		{
			Description = errorMessage;
			ErrorId = errorId;
		}

		public string Description { get; private set; }

		public int ErrorId { get; private set; }
	}
}
