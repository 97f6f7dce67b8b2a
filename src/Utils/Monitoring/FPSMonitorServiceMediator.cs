/*
 * Links the frame rate view to configuration and analytics. On registration it subscribes to the
 * view's low rate signal and starts sampling only when a configuration exists and is enabled. On
 * removal it stops sampling and unsubscribes. Each low reading becomes an analytics error with the
 * client error code for low FPS.
 */
using BoardKings.Analytics.Events;
using BoardKings.Analytics.Signals;
using BoardKings.Game;
using BoardKings.Game.Communication.Server;
using MideRel.Configuration.Interfaces;
using strange.extensions.mediation.impl;

namespace BoardKings.Utils.Monitoring
{
    /// <summary>
    /// Starts the frame rate monitor when the configuration enables it, and reports each low frame rate as an error.
    /// </summary>
    public class FPSMonitorServiceMediator : Mediator
    {
        [Inject]
        public FPSMonitorServiceView MediatedView { get; private set; }

        [Inject]
        public IConfigurationManager ConfigurationManager { get; private set; }

        [Inject]
        public ReportAnalyticsErrorSignal ReportAnalyticsErrorSignal { get; private set; }

        public override void OnRegister()
        {
            var configuration = ConfigurationManager.GetConfiguration<FPSMonitorConfiguration>();
            // Added even when monitoring stays off, so the removal in OnRemove always has a
            // matching add.
            MediatedView.LowFPSDetected.AddListener(OnLowFPSDetected);
            if (configuration != null && configuration.Enabled)
            {
                MediatedView.StartMonitoring(configuration.FPSAlertThreshold);
            }
        }

        public override void OnRemove()
        {
            MediatedView.StopMonitoring();
            MediatedView.LowFPSDetected.RemoveListener(OnLowFPSDetected);
        }

        private void OnLowFPSDetected(float fps)
        {
            int errorCode = ErrorCodeUtils.GetClientErrorCode(ClientReportableEventType.LowFPS);
            // The rate is rounded to one decimal, e.g. 17.46 gives "Low FPS: 17.5".
            ReportAnalyticsErrorSignal.Dispatch(new BKAnalyticsEventError(string.Format("Low FPS: {0:0.0}", fps), errorCode));
        }
    }
}
