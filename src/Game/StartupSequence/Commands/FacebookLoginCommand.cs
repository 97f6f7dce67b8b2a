/*
 * Resolves the player's Facebook identity during startup and stores it in LoginContext and the
 * session model, where LoginCommand later reads it to build its server login request. An id set in
 * BKServerConfiguration is used first. Sessions that are not Facebook sessions finish at once.
 * Otherwise the Facebook service login runs, with start and end analytics events around it. The
 * command retains itself until a result arrives: success writes cached or fresh user data to the
 * context, reports full progress and releases, while failure logs, reports analytics and shows a
 * permission, connectivity or can't-connect popup.
 */
using System;
using BoardKings.Analytics.Events.Preloading;
using BoardKings.External.Facebook;
using BoardKings.Game.Communication;
using BoardKings.Game.Communication.Server;
using BoardKings.Game.StartupSequence.Context;
using BoardKings.GUI.Popup;
using BoardKings.GUI.Popup.Signals;
using BoardKings.Logs;
using MideRel.Facebook.DataTypes.Json;
using MideRel.Facebook.DataTypes.SdkCallResults;
using MideRel.Logs;
using strange.extensions.promise.api;
using strange.extensions.promise.impl;
using MideRel.Utils;

namespace BoardKings.Game.StartupSequence.Commands
{
    public class FacebookLoginCommand : BaseStartupCommand
    {
        #region Constants
        private const string LOGGER_PREFIX = "FacebookLoginCommand";
        #endregion Constants

        #region Private members
        /// <summary>
        /// Created in Initialize after injection. It is used only by the failure handler.
        /// </summary>
        private IJellyLogger _logger;
        #endregion Private members

        #region Constructor
        public FacebookLoginCommand()
        {
        }
        #endregion Constructor

        #region Dependencies
        [Inject]
        public ShowPopupSignal ShowPopupSignal { get; private set; }

        [Inject]
        public IBKLoadingService LoadingService { get; private set; }

        [Inject]
        public IBKFacebookService BKFacebookService { get; private set; }

        [Inject]
        public IBKLoggingService BKLoggingService { get; private set; }

        [Inject]
        public IConnectivityService ConnectivityService { get; private set; }
        #endregion Dependencies

        [PostConstruct]
        public void Initialize()
        {
            // Runs as PostConstruct, so BKLoggingService is already injected when the logger is
            // fetched.
            _logger = BKLoggingService.GetLogger(LOGGER_PREFIX);
        }

        #region Command
        protected override void InternalExecute(bool forceFail)
        {
            // Keeps the command alive across the asynchronous login. Both short branches and
            // OnFacebookLoggedIn call PerformRelease, but the failure handler does not, so on that
            // path this step does not complete and the popup is shown instead.
            Retain();

            BKServerConfiguration config = ConfigurationManager.GetConfiguration<BKServerConfiguration>();
            // A configured login id overrides the SDK login. Only the id and access token are
            // applied, so the business token is reset to null and CountryCode keeps whatever value
            // it had.
            if (!string.IsNullOrEmpty(config.LoginFacebookId))
            {
                ApplyToContext(config.LoginFacebookId, config.LoginFacebookAccessToken);
                PerformRelease();
            }
            else if (LoadingContext.SessionType != BKSessionType.Facebook)
            {
                PerformRelease();
            }
            else
            {
                ReportStartToAnalytics();

                IPromise loginPromise = StartLoginProcess(forceFail);
                // Both handlers are attached to the same promise, so exactly one of
                // OnFacebookLoginFailure or OnFacebookLoggedIn runs, depending on how the promise
                // settles.
                loginPromise.Fail(OnFacebookLoginFailure);
                loginPromise.Then(OnFacebookLoggedIn);
            }
        }

        //-------------------------------------------------------------------------------------------------------------
        private IPromise StartLoginProcess(bool forceFail)
        {
            IPromise promise = null;
            if (!forceFail)
            {
                promise = BKFacebookService.Login();
            }
            else
            {
                // A forced failure produces an already rejected promise with the base class's
                // FORCE_FAIL_MESSAGE. It then goes through the same failure handling as a real SDK
                // error, without contacting Facebook.
                promise = new Promise();
                promise.ReportFail(new Exception(FORCE_FAIL_MESSAGE));
            }

            return promise;
        }

        //-------------------------------------------------------------------------------------------------------------
        private void OnFacebookLoginFailure(Exception error)
        {
            // Only FacebookSdkCallFailException carries a reason. Any other exception, or a null
            // error (for which `is` is false), maps to None.
            FacebookSdkCallFailReason failReason = error is FacebookSdkCallFailException
                                                    ? ((FacebookSdkCallFailException)error).FacebookSdkCallFailReason
                                                    : FacebookSdkCallFailReason.None;

            string errorMessage = error == null ? "Unknown error" : error.Message;
            _logger.Log("Failed connecting to facebook: reason {0} - {1}", LogLevelType.Error, failReason, errorMessage);

            ReportEndToAnalytics(false, failReason, error);

            // A missing critical permission wins over connectivity checks. The no-connection
            // display is used only for other reasons when the internet is unreachable.
            if(failReason == FacebookSdkCallFailReason.CriticalPermissionNotGranted)
            {
                ShowPopupSignal.Dispatch(new ShowPopupData(PopupType.PermissionNeeded, null, PopupPriorityType.Critical));
            }
            else
            {
                if (!ConnectivityService.IsInternetReachable)
                {
                    ConnectivityService.ShowNoConnection(true);
                }
                else
                {
                    ShowPopupData showPopupData = new ShowPopupData(PopupType.CantConnectFacebook, null, PopupPriorityType.Critical);
                    // The popup is tagged with the reason name, for example "None" when a plain
                    // exception caused the failure.
                    showPopupData.TriggerName = failReason.ToString();

                    ShowPopupSignal.Dispatch(showPopupData);
                }
            }
        }

        //-------------------------------------------------------------------------------------------------------------
        private void PerformRelease()
        {
            // Full progress is reported for this command type before Release, on every path that
            // completes the step.
            LoadingService.ReportProgress<FacebookLoginCommand>(1);
            Release();
        }

        //-------------------------------------------------------------------------------------------------------------
        private void OnFacebookLoggedIn()
        {
            // Cached login data has no location or business token. So for a cached login
            // CountryCode is left unchanged and the business token is set to null.
            if (BKFacebookService.IsLoggedInUsingCachedData)
            {
                JalsaVio.Log("Logging in with cached FB token", LogLevelType.Error);
                ApplyToContext(BKFacebookService.CachedUserData.FacebookId, BKFacebookService.CachedUserData.AccessToken);
            }
            else
            {
                ApplyToContext(BKFacebookService.UserData.ScopedId, 
                               BKFacebookService.CurrentAccessToken,
                               BKFacebookService.UserData.Location,
                               BKFacebookService.UserData.BusinessToken);
            }

            ReportEndToAnalytics(true, FacebookSdkCallFailReason.None, null);
            
            PerformRelease();
        }

        //-------------------------------------------------------------------------------------------------------------
        private void ApplyToContext(string facebookId, string facebookAccessToken, FacebookLocation userLocation = null, string facebookBusinessToken = null)
        {
            // These fields are read by LoginCommand when it builds RequestLoginData.
            LoginContext.FacebookId = facebookId;
            LoginContext.FacebookAccessToken = facebookAccessToken;
            LoginContext.FacebookBusinessToken = facebookBusinessToken;

            // CountryCode is overwritten only when both the location and its data exist, so a
            // missing location never clears an earlier value.
            if(userLocation != null && userLocation.LocationData != null)
            {
                LoginContext.CountryCode = userLocation.LocationData.CountryCode;
            }

            // The id is mirrored into the session's player identifier so it is available beside
            // the login context.
            SessionModel.PlayerIdentifier.FacebookId = facebookId;
        }
        #endregion Command

        #region Analytics
        private void ReportStartToAnalytics()
        {
            BKAnalyticsEventFacebookLoginStart analyticsEvent = new BKAnalyticsEventFacebookLoginStart();
            ReportPreloadingAnalyticsEvent(analyticsEvent);
        }

        //-------------------------------------------------------------------------------------------------------------
        private void ReportEndToAnalytics(bool didSucceed,
                                          FacebookSdkCallFailReason facebookFailReason = FacebookSdkCallFailReason.None,
                                          Exception error = null)
        {
            BKAnalyticsEventFacebookLoginEnd analyticsEvent = new BKAnalyticsEventFacebookLoginEnd
            {
                DidSucceed = didSucceed
            };

            // The fail reason and error properties are filled only for failures. A success event
            // carries just DidSucceed.
            if (!didSucceed)
            {
                analyticsEvent.FacebookFailReason = facebookFailReason.ToString();

                PopulateErrorProperties(analyticsEvent, ClientReportableEventType.FacebookLoginFailed, error);
            }

            ReportPreloadingAnalyticsEvent(analyticsEvent);
        }
        #endregion Analytics
    }
}
