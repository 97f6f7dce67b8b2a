using System;
using System.Collections.Generic;

namespace MideRel.Analytics
{
	/// <summary>
	/// Collects events and raises BatchReady with them when the batch is full, its time is up or
	/// Flush is called.
	/// </summary>
	public interface IEventBatcher : IDisposable
	{
		event Action<List<AbstractAnalyticsEvent>> BatchReady;

		void AddEvent(AbstractAnalyticsEvent analyticsEvent);
		void Flush();
	}
}
