/*
 * Initializes push notifications at startup and, when remote registration succeeds, sends the
 * device token to the game server. The service calls OnPushNotificationsInitialized when it
 * finishes, with FALLBACK_TIMEOUT passed as its fallback. A forced failure skips the service and
 * feeds synthetic arguments into the same handler. Every path ends with a push state analytics
 * event.
 */
using BoardKings.Analytics;
using BoardKings.Analytics.Events.Preloading;
using BoardKings.Game.Communication;
using BoardKings.Utils.DelayDispatch;
using MideRel.Logs;
using MideRel.PushNotifications.Events;
using MideRel.PushNotifications.Interfaces;

namespace BoardKings.Game.StartupSequence.Commands {
    public class RegisterPushNotificationsCommand : BaseStartupCommand {
        private const float FALLBACK_TIMEOUT = 30f;
        private const string FAIL_PLUGIN_MESSAGE = "Push fail from plugin, {0}";
        private const string FAIL_SERVER_MESSAGE = "Push fail from server, {0}";

        [Inject] public IGameServerMediatorService GameServerMediatorService { get; private set; }
        [Inject] public IPushNotificationsService PushNotificationsService { get; private set; }
        [Inject] public IDelayedDispatcher DelayedDispatcher { get; private set; }

        protected override void InternalExecute(bool forceFail) {
            if (forceFail) {
                ForceFailPush();
                return;
            }

            PushNotificationsService.Initialize(args => OnPushNotificationsInitialized(args), FALLBACK_TIMEOUT);
        }

        /// <summary>
        /// Synthetic arguments built from constants and FORCE_FAIL_MESSAGE let the error log and
        /// analytics code run without touching the plugin.
        /// </summary>
        private void ForceFailPush() {
            var result = new InitializePushEventArgs(false, false, null, FORCE_FAIL_MESSAGE);
            OnPushNotificationsInitialized(result);
        }

        private void OnPushNotificationsInitialized(InitializePushEventArgs eventArgs) {
            // The token upload is not awaited: a server rejection is only logged, and analytics
            // are reported right away.
            if (eventArgs.RemoteNotifiactionsSuccess) {
                GameServerMediatorService.RegisterPushToken(eventArgs.DeviceToken).Catch(e => {
                    JalsaVio.Log(string.Format(FAIL_SERVER_MESSAGE, e.Message), LogLevelType.Error);
                });
            }
            else {
                JalsaVio.Log(string.Format(FAIL_PLUGIN_MESSAGE, eventArgs.FailReason), LogLevelType.Error);
            }
            ReportPushStateToAnalytics(eventArgs);
        }
        
        private void ReportPushStateToAnalytics(InitializePushEventArgs eventArgs) {
            var analyticsEvent = new BKAnalyticsEventPushNotificationsState();
            // The analytics check reads Success, a different flag from the
            // RemoteNotifiactionsSuccess that decides token registration.
            if (!eventArgs.Success) {
                PopulateErrorProperties(analyticsEvent, ClientReportableEventType.PushNotificationsFailed, eventArgs.FailReason);
            }
            ReportPreloadingAnalyticsEvent(analyticsEvent);
        }
    }
}
