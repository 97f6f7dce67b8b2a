using System.Collections.Generic;

namespace MideRel.Analytics
{
	/// <summary>
	/// A pipe without a batcher serializes and sends each event at once; with one, events go out
	/// per batch. SessionContext is handed to the serializers with every event.
	/// </summary>
	public class AnalyticsManager : IAnalyticsManager
	{
		private readonly List<IEventBatcher> _batchers = new List<IEventBatcher>();
		private readonly List<IAnalyticsSerializer> _directSerializers = new List<IAnalyticsSerializer>();

		public IDictionary<string, object> SessionContext { get; private set; }

		public AnalyticsManager()
		{
			SessionContext = new Dictionary<string, object>();
		}

		public void AddAnalyticsPipe(IEventBatcher batcher, IAnalyticsSerializer serializer, IAnalyticsSender sender)
		{
			serializer.OnSendSerializedEvent += sender.SubmitSingleEvent;
			serializer.OnSendSerializedEventBatch += sender.SubmitBatchedEvent;
			if (batcher == null)
			{
				_directSerializers.Add(serializer);
				return;
			}
			batcher.BatchReady += batch => serializer.LogEventBatch(batch, SessionContext);
			_batchers.Add(batcher);
		}

		public void LogEvent(AbstractAnalyticsEvent analyticsEvent)
		{
			foreach (var serializer in _directSerializers)
			{
				serializer.LogEvent(analyticsEvent, SessionContext);
			}
			foreach (var batcher in _batchers)
			{
				batcher.AddEvent(analyticsEvent);
			}
		}

		public void SubmitAllPendingEvents()
		{
			foreach (var batcher in _batchers)
			{
				batcher.Flush();
			}
		}
	}
}
