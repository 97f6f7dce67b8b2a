/*
 * Pauses the startup sequence with Retain until LoginContext.PreLoginPromise resolves, releasing
 * through Then, after reporting to analytics whether that promise was still pending. Under
 * forceFail the command stays retained and nothing here releases it.
 */
using BoardKings.Analytics.Events.Preloading;

namespace BoardKings.Game.StartupSequence.Commands
{
    public class WaitForPreLoginCommand : BaseStartupCommand
    {
        protected override void InternalExecute(bool forceFail)
        {
            Retain();
            ReportWaitingToAnalytics();
            if (forceFail)
            {
                return;
            }
            LoginContext.PreLoginPromise.Then(Release);
        }

        private void ReportWaitingToAnalytics()
        {
            var analyticsEvent = new BKAnalyticsEventWaitingForPrelogin
            {
                IsWaiting = LoginContext.PreLoginPromise.State == strange.extensions.promise.impl.BasePromise.PromiseState.Pending
            };
            ReportPreloadingAnalyticsEvent(analyticsEvent);
        }

    }
}
