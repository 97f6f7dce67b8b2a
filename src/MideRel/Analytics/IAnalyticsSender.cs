/*
 * Receives serialized events; AnalyticsManager binds both methods to a serializer's two events.
 */
namespace MideRel.Analytics
{
	public interface IAnalyticsSender
	{
		void SubmitSingleEvent(SerializedEventToSend eventToSend);
		void SubmitBatchedEvent(SerializedEventToSend eventToSend);
	}
}
