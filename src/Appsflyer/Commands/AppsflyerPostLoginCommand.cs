/*
 * A startup step that runs after login. It always reports its preloading analytics event, then
 * decides whether to start attribution processing. A forced failure keeps the command retained
 * without going further. A disabled configuration ends the step without dispatching, and otherwise
 * it dispatches the processing signal.
 */
using BoardKings.Analytics.Events.Preloading;
using BoardKings.Appsflyer.Signals;
using BoardKings.Game.StartupSequence.Commands;
using MideRel.Appsflyer.Configuration;

namespace BoardKings.Appsflyer.Commands
{
    public class AppsflyerPostLoginCommand : BaseStartupCommand
    {
        public AppsflyerPostLoginCommand()
        {
        }

        [Inject]
        public AppsflyerProcessConversionDataSignal AppsflyerProcessConversionDataSignal { get; private set; }

        protected override void InternalExecute(bool forceFail)
        {
            ReportToAnalytics();
            // Reporting happens before this check, so the analytics event is sent even on a forced
            // failure.
            if (forceFail)
            {
                Retain();
                return;
            }

            var conf = ConfigurationManager.GetConfiguration<AppsflyerConfiguration>();

            // When the configuration is disabled the step completes right away and no conversion
            // data is requested.
            if (conf.Disabled)
            {
                return;
            }

            AppsflyerProcessConversionDataSignal.Dispatch();
        }

        private void ReportToAnalytics()
        {
            var analyticsEvent = new BKAnalyticsEventProcessAppsflyerEnd();
            ReportPreloadingAnalyticsEvent(analyticsEvent);
        }
    }
}
