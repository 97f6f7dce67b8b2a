using BoardKings.Analytics.Events.Preloading;
using BoardKings.Game.StartupSequence.Signals;

namespace BoardKings.Game.StartupSequence.Commands
{
    /// <summary>
    /// Sent at the end of the start up sequence, informing the system that the game is ready to start.
    /// </summary>
    public class StartupSequenceCompleteCommand : BaseStartupCommand
    {
        /// <summary>
        /// The Loading Service Injection
        /// </summary>
        [Inject]
        public IBKLoadingService LoadingService { get; private set; }

        /// <summary>
        /// StartupSequenceCompleteSignal Injection
        /// </summary>
        [Inject]
        public StartupSequenceCompleteSignal StartupSequenceCompleteSignal { get; private set; }

        /// <summary>
        /// On a forced failure the command is retained and never released, so the sequence stops
        /// here without reporting completion.
        /// </summary>
        protected override void InternalExecute(bool forceFail)
        {
            if (forceFail)
            {
                Retain();
                return;
            }
            
            ReportToAnalytics();

            // Marks the sequence finished only after listeners of the complete signal have run, so
            // they still see LoginSequenceFinished as false.
            StartupSequenceCompleteSignal.Dispatch();
            LoadingService.ReportProgress<StartupSequenceCompleteCommand>(1f);
            LoginContext.LoginSequenceFinished = true;
            SendStartGameEvent();
        }

        private void ReportToAnalytics()
        {
            var analyticsEvent = new BKAnalyticsEventGameLoaded();
            ReportPreloadingAnalyticsEvent(analyticsEvent);
        }

        private void SendStartGameEvent()
        {
            var eventToSend = new BoardKings.Analytics.Events.BKAnalyticsStartGameEvent();
            BKAnalyticsManager.SendAnonymousEvent(eventToSend);
        } 
    }
}
