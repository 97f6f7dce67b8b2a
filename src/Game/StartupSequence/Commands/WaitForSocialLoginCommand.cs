/*
 * Retains the startup sequence until LoginContext.SocialLoginPromise settles, after reporting
 * whether it was still pending. Finally releases on dispatch or failure alike, so a failed social
 * login does not keep this command held; under forceFail nothing here releases it.
 */
using BoardKings.Analytics.Events.Preloading;

namespace BoardKings.Game.StartupSequence.Commands
{
    public class WaitForSocialLoginCommand : BaseStartupCommand
    {
        protected override void InternalExecute(bool forceFail)
        {
            Retain();
            ReportWaitToAnalytics();

            if (forceFail)
            {
                return;
            }
            LoginContext.SocialLoginPromise.Finally(Release);
        }

        private void ReportWaitToAnalytics()
        {
            var analyticsEvent = new BKAnalyticsEventWaitingForSocialGamesLogin
            {
                IsWaiting = LoginContext.SocialLoginPromise.State == strange.extensions.promise.impl.BasePromise.PromiseState.Pending
            };
            ReportPreloadingAnalyticsEvent(analyticsEvent);
        }

    }
}
