/*
 * Base of every logged analytics event; each subclass supplies its EventName.
 */
namespace MideRel.Analytics
{
	public abstract class AbstractAnalyticsEvent
	{
		public abstract string EventName { get; }
	}
}
