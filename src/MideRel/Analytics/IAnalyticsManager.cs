namespace MideRel.Analytics
{
	/// <summary>
	/// Sends each logged event through all its pipes (batcher, serializer, sender).
	/// </summary>
	public interface IAnalyticsManager
	{
		void AddAnalyticsPipe(IEventBatcher batcher, IAnalyticsSerializer serializer, IAnalyticsSender sender);
		void LogEvent(AbstractAnalyticsEvent analyticsEvent);
		void SubmitAllPendingEvents();
	}
}
