/*
 * Name-only StartGame event for Facebook and AppsFlyer; nothing for MixPanel.
 */
namespace BoardKings.Analytics.Events
{
    public class BKAnalyticsStartGameEvent : BaseBKNonMixPanelEvent
    {
        public BKAnalyticsStartGameEvent()
		: base("StartGame")
        {
            
        }
    }
}
