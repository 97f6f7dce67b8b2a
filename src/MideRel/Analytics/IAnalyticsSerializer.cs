using System;
using System.Collections.Generic;

namespace MideRel.Analytics
{
	/// <summary>
	/// Turns events into SerializedEventToSend and raises them (one by one, or per event of a batch).
	/// </summary>
	public interface IAnalyticsSerializer
	{
		event Action<SerializedEventToSend> OnSendSerializedEvent;
		event Action<SerializedEventToSend> OnSendSerializedEventBatch;

		void LogEvent(AbstractAnalyticsEvent eventToLog, IDictionary<string, object> sessionContext);
		void LogEventBatch(List<AbstractAnalyticsEvent> eventsToLog, IDictionary<string, object> sessionContext);
	}
}
