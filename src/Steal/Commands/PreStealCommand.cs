/*
 * Starts a steal by clearing StealContext, setting StealId and sending the steal-start analytics
 * event.
 */
using BoardKings.Analytics;
using BoardKings.Analytics.Events;
using BoardKings.Steal.Context;
using strange.extensions.command.impl;

namespace BoardKings.Steal.Commands
{
    public class PreStealCommand : Command
    {
        private const int DEFAULT_STEAL_ID = 0;

        [Inject]
        public StealContext StealContext { get; private set; }
        
        [Inject]
        public IBKAnalyticsManager BKAnalyticsManager { get; private set; }

        public override void Execute()
        {
            StealContext.Reset();
            ReportToAnalytics();
        }

        private void ReportToAnalytics()
        {
            // Takes the session's steal count, which PostStealCommand raises after each steal, so
            // a count of 3 gives this steal id 3. Outside a session the id is 0.
            StealContext.StealId = BKAnalyticsManager.IsInSession ? BKAnalyticsManager.SessionStatistics.StealCount : DEFAULT_STEAL_ID;

            var eventStealStart = new BKAnalyticsEventStealStart(StealContext.StealId);
            BKAnalyticsManager.SendSessionEvent(eventStealStart);
        }
    }
}
