/*
 * Name-only Round_Complete event for Facebook and AppsFlyer; no MixPanel dictionary.
 */
namespace BoardKings.Analytics.Events
{
	public class BKRoundCompleteEvent : BaseBKNonMixPanelEvent
	{
		public BKRoundCompleteEvent()
		: base("Round_Complete")
		{

		}
	}
}
