/*
 * Names a leaderboard-panel close event, using Challenge_Leaderboard unless the caller passes a
 * different event name.
 */
namespace BoardKings.Analytics.Events
{
    public class BKAnalyticsEventGlobalChallengePanelClose : BaseBKAnalyticsSessionEvent
    {
        const string GLOBAL_CHALLENGE_ANALYTICS_EVENT_NAME = "Challenge_Leaderboard";

        public BKAnalyticsEventGlobalChallengePanelClose(string eventName = GLOBAL_CHALLENGE_ANALYTICS_EVENT_NAME) : base(eventName)
        {
        }
    }
}
