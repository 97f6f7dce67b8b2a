/*
 * Extends the error event with a TriggeredBy string, passing the message and error ID on to
 * BKAnalyticsEventError.
 */
namespace BoardKings.Analytics.Events
{
    public class BKAnalyticsEventServerError : BKAnalyticsEventError
    {
        public BKAnalyticsEventServerError(string errorMessage, int errorId, string triggeredBy) : base(errorMessage, errorId)
        {
            TriggeredBy = triggeredBy;
        }

        public string TriggeredBy { get; private set; }
    }
}
