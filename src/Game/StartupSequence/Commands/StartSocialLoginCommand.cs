/*
 * Runs the social-login step of startup and publishes its outcome through a promise stored in
 * LoginContext.SocialLoginPromise. A saved flag, kept per session type, decides whether to try;
 * when it is off the step is skipped and the promise dispatched. A configured third-party id
 * replaces authentication; otherwise a coroutine retries the social service with a timeout per
 * attempt. On failure a previously saved social id is used if there is one, else the promise
 * fails; success and failure also update the saved flag and analytics.
 */
using System;
using System.Collections;
using BoardKings.Analytics.Events.Preloading;
using BoardKings.Game.Communication.Server;
using BoardKings.Game.StartupSequence.Context;
using BoardKings.Scripts.Utils;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using MideRel.Configuration.Interfaces;
using MideRel.SaveManger;
using MideRel.SocialGameServices;
using MideRel.Utils;
using strange.extensions.promise.api;

namespace BoardKings.Game.StartupSequence.Commands
{
    /// <summary>
    /// For startup phase - handles authentication with Social game services.
    /// </summary>
    public class StartSocialLoginCommand : BaseStartupCommand
    {
        /// <summary>
        /// Holds the last authenticated local user id; HandleFailure falls back to it through
        /// TryUseSavedSocailLogin.
        /// </summary>
        private const string SAVE_MANAGER_SOCIAL_ID_KEY = "SOCIAL_ID_KEY";
        /// <summary>
        /// Formatted with LoadingContext.SessionType, so each session type keeps its own 1/0 flag
        /// for whether to attempt social login.
        /// </summary>
        private const string SAVE_MANAGER_SOCIAL_LOGIN_KEY_TEMPLATE = "SOCIAL_LOGIN_{0}"; // {0} : social login only in current session type
        private const float SOCIAL_LOGIN_RETRY_TIMEOUT = 10.0f;
        /// <summary>
        /// Maximum attempts; only timed-out attempts are retried. With 2, two timeouts cost about
        /// 20 seconds of Time.time before HandleFailure runs with retries = 2.
        /// </summary>
        private const int SOCIAL_LOGIN_RETRY_AMOUNT = 2;

        private const string AUTHENTICATION_SKIP_LOG_MESSAGE = "Social login skipped";
        private const string AUTHENTICATION_SUCCESS_LOG_MESSAGE = "Social login complete";
        private const string AUTHENTICATION_RETRYING_LOG_MESSAGE = "Retrying social login";
        private const string AUTHENTICATION_ERROR_LOG_MESSAGE = "Social login returned with error";
        private const string AUTHENTICATION_FAILED_LOG_MESSAGE = "Social login failed";
        private const string AUTHENTICATION_FAILED_WITH_TIMEOUT_LOG_MESSAGE = "Social login timedout";
        private const string AUTHENTICATION_USED_SAVED_ID_LOG_MESSAGE = "Social login used saved login id";

        [Inject]
        public IBKLoadingService LoadingService { get; private set; }

        [Inject]
        public ISocialGameServicesManager SocialGameServicesManager { get; set; }

        [Inject]
        public BoardKings.Logs.IBKLoggingService BKLoggingService { get; private set; }

        protected override void InternalExecute(bool forceFail)
        {
            // Created and stored before any branch so WaitForSocialLoginCommand can find it, even
            // when it is settled synchronously below.
            var socialLoginPromise = new strange.extensions.promise.impl.Promise();
            LoginContext.SocialLoginPromise = socialLoginPromise;
            var shouldDoSocialLogin = CheckShouldSocialLogin();
            if (shouldDoSocialLogin)
            {
                PerformRealLogin(socialLoginPromise, forceFail);
            }
            else
            {
                HandleSkip(socialLoginPromise);
            }
        }

        /// <summary>
        /// The configured-id check runs before the start analytics event, so a faked login reports
        /// only an end event. forceFail goes through HandleFailure, so a saved id can still let the
        /// promise dispatch.
        /// </summary>
        private void PerformRealLogin(IPromise loginPromise, bool forceFail)
        {
            
            if (TryPerformFakeThirdPartyLogin(loginPromise))
            {
                return;
            }
            ReportSocialLoginStartToAnalytics();
            if (forceFail)
            {
                HandleFailure(loginPromise,0,new System.Exception(FORCE_FAIL_MESSAGE));
                return;
            }
            var coroutine = PerformAuthenticationWithRetryCoroutine(SOCIAL_LOGIN_RETRY_AMOUNT, SOCIAL_LOGIN_RETRY_TIMEOUT, loginPromise);
            // The coroutine advances across frames; this method returns before authentication
            // finishes.
            JellyMonoHelper.HelperGameObject.StartCoroutine(coroutine);
        }

        /// <summary>
        /// A non-empty LoginThirdPartyId in BKServerConfiguration replaces social authentication
        /// entirely and counts as a success with zero retries.
        /// </summary>
        private bool TryPerformFakeThirdPartyLogin(IPromise loginPromise)
        {
            var serverConfiguration = ConfigurationManager.GetConfiguration<BKServerConfiguration>();
            var shouldFakeLogin = !string.IsNullOrEmpty(serverConfiguration.LoginThirdPartyId);
            if (!shouldFakeLogin)
            {
                return false;
            }
            ApplyToLoginContext(serverConfiguration.LoginThirdPartyId);
            HandleSuccess(loginPromise,0);
            return true;
        }

        private IEnumerator PerformAuthenticationWithRetryCoroutine(int totalRetries, float singleTryTimeout, IPromise loginPromise)
        {
            var retries = 0;
            while (retries < totalRetries)
            {
                // If the service is already authenticated, succeed without starting a new request.
                if (SocialServicesUtils.IsAuthenticated(SocialGameServicesManager))
                {
                    ApplySocialIdLoginContext();
                    HandleSuccess(loginPromise,retries);
                    yield break;
                }

                // Declared inside the loop, so each attempt's callback writes its own pair; a
                // callback arriving after its timeout no longer steers the loop.
                var didSucceed = false;
                var didAttemptComplete = false;
                var timeoutTime = Time.time + singleTryTimeout;

                SocialGameServicesManager.TryToAuthenticate((success) =>
                {
                    didSucceed = success;
                    didAttemptComplete = true;
                    // Persists the outcome at once; a false here is later rewritten by
                    // HandleFailure.
                    SaveShouldSocialLogin(success);
                });

                while (Time.time < timeoutTime && !didAttemptComplete)
                {
                    yield return null;
                }

                if (didSucceed)
                {
                    ApplySocialIdLoginContext();
                    HandleSuccess(loginPromise,retries);
                    yield break;
                }

                retries++;
                // A completed but unsuccessful attempt fails immediately; only timeouts fall
                // through to another try.
                if (didAttemptComplete)
                {
                    BKLoggingService.Log(AUTHENTICATION_ERROR_LOG_MESSAGE, MideRel.Logs.LogLevelType.Error);
                    HandleFailure(loginPromise, retries, new System.Exception(AUTHENTICATION_FAILED_LOG_MESSAGE));
                    yield break;
                }
                else
                {
                    BKLoggingService.Log(AUTHENTICATION_FAILED_WITH_TIMEOUT_LOG_MESSAGE, MideRel.Logs.LogLevelType.Error);
                }

                // Trace with 2 attempts: the first timeout sets retries to 1 and logs a retry; the
                // second sets 2, skips the log and leaves the loop.
                if (retries < totalRetries)
                {
                    BKLoggingService.Log(AUTHENTICATION_RETRYING_LOG_MESSAGE, MideRel.Logs.LogLevelType.Error);
                }
            }

            // Reached only after every attempt timed out.
            HandleFailure(loginPromise, retries, new System.Exception(AUTHENTICATION_FAILED_LOG_MESSAGE));
        }
        
        private bool TryUseSavedSocailLogin()
        {
            // An unsaved key loads the default, which counts as no saved id.
            var socialLoginId = LanviTor.Load(SAVE_MANAGER_SOCIAL_ID_KEY, string.Empty);
            if (string.IsNullOrEmpty(socialLoginId))
            {
                return false;
            }
            ApplyToLoginContext(socialLoginId);
            return true;
        }

        /// <summary>
        /// Reads the local user id only while authenticated; otherwise the context keeps its
        /// previous id.
        /// </summary>
        private void ApplySocialIdLoginContext()
        {
            if (!SocialServicesUtils.IsAuthenticated(SocialGameServicesManager))
            {
                return;
            }
            ApplyToLoginContext(SocialGameServicesManager.Active.localUser.id);
        }

        private void ApplyToLoginContext(string thridPartyId)
        {
            LoginContext.ThirdPartyId = thridPartyId;
            SessionModel.PlayerIdentifier.ThirdPartyId = thridPartyId;
        }
        
        /// <summary>
        /// A missing saved value defaults to 1, so the first run of a session type attempts login;
        /// a stored 0 makes it skip.
        /// </summary>
        private bool CheckShouldSocialLogin()
        {
            var SOCIAL_LOGIN_KEY = GetSocialLoginSaveKey();
            var shouldSocialLogin = LanviTor.Load(SOCIAL_LOGIN_KEY, 1) > 0;
            return shouldSocialLogin;
        }

        /// <summary>
        /// On success also stores the current local user id for later fallback; on failure the
        /// saved id is left as it was.
        /// </summary>
        private void SaveShouldSocialLogin(bool value)
        {
            if (value)
            {
                LanviTor.SaveString(SAVE_MANAGER_SOCIAL_ID_KEY, SocialGameServicesManager.Active.localUser.id);
            }
            var SOCIAL_LOGIN_KEY = GetSocialLoginSaveKey();
            LanviTor.SaveInt(SOCIAL_LOGIN_KEY, value ? 1 : 0);
        }
        
        private string GetSocialLoginSaveKey()
        {
            var sessionType = LoadingContext.SessionType;
            var key = string.Format(SAVE_MANAGER_SOCIAL_LOGIN_KEY_TEMPLATE, sessionType);
            return key;
        }

        /// <summary>
        /// Progress, the flag and analytics are written before Dispatch, so listeners on the
        /// promise run after them.
        /// </summary>
        private void HandleSuccess(IPromise loginPromise,int retriesPerformed)
        {
            BKLoggingService.Log(AUTHENTICATION_SUCCESS_LOG_MESSAGE, MideRel.Logs.LogLevelType.Log);
            LoadingService.ReportProgress<StartSocialLoginCommand>(1f);
            SaveShouldSocialLogin(true);
            ReportSocialLoginEndToAnalytics(true, retriesPerformed);
            loginPromise.Dispatch();
        }

        /// <summary>
        /// Touches neither the saved flag nor analytics, so within this command a skipped session
        /// type keeps skipping on later runs.
        /// </summary>
        private void HandleSkip(IPromise loginPromise)
        {
            BKLoggingService.Log(AUTHENTICATION_SKIP_LOG_MESSAGE, MideRel.Logs.LogLevelType.Log);
            LoadingService.ReportProgress<StartSocialLoginCommand>(1f);
            loginPromise.Dispatch();
        }

        /// <summary>
        /// A saved id turns the failure into a dispatch that counts as success for the flag and
        /// analytics; otherwise the promise fails and the flag becomes 0, so the next run of this
        /// session type skips login.
        /// </summary>
        private void HandleFailure(IPromise loginPromise, int retriesPerformed, System.Exception e)
        {
            var loginIdCachedSuccessful = TryUseSavedSocailLogin();
            if (loginIdCachedSuccessful)
            {
                BKLoggingService.Log(AUTHENTICATION_USED_SAVED_ID_LOG_MESSAGE, MideRel.Logs.LogLevelType.Warn);
                loginPromise.Dispatch();
            }
            else
            {
                BKLoggingService.Log(AUTHENTICATION_FAILED_LOG_MESSAGE, MideRel.Logs.LogLevelType.Error);
                loginPromise.ReportFail(e);
            }
            LanviTor.SaveInt(GetSocialLoginSaveKey(), loginIdCachedSuccessful ? 1 : 0);
            LoadingService.ReportProgress<StartSocialLoginCommand>(1f);
            ReportSocialLoginEndToAnalytics(loginIdCachedSuccessful, retriesPerformed, e);
        }

        private void ReportSocialLoginStartToAnalytics()
        {
            var analyticsEvent = new BKAnalyticsEventStartSocialGamesLogin();
            ReportPreloadingAnalyticsEvent(analyticsEvent);
        }

        private void ReportSocialLoginEndToAnalytics(bool succeeded, int retriesPerformed, System.Exception failureException = null)
        {
            var analyticsEvent = new BKAnalyticsEventSocialGamesLoginEnded
            {
                DidSucceed = succeeded,
                RetryAmount = retriesPerformed
            };
            if (!succeeded)
            {
                // Error details are added only for failures; when a saved id rescued the login,
                // the exception is not reported.
                PopulateErrorProperties(analyticsEvent,ClientReportableEventType.SocialLoginFailed, failureException, 0);
            }
            ReportPreloadingAnalyticsEvent(analyticsEvent);
        }
    }
}
