/*
 * Sends the server login request. It is built from the device id and the identity fields gathered
 * earlier in LoginContext: Facebook id and tokens, country code, third-party id, avatar choice or
 * new name. While the request is in flight, a coroutine fakes loading progress over two seconds.
 * On success the response is stored in LoginContext, initializes the session model and analytics
 * properties, is broadcast through ResponseLoginSuccessSignal, and the command releases. On
 * failure a popup is chosen from the error details. Start and end analytics events bracket the
 * attempt.
 */
using System.Collections;
using System.Collections.Generic;
using BoardKings.Game.Communication;
using BoardKings.Game.Signals;
using BoardKings.GUI.Popup;
using BoardKings.GUI.Popup.Signals;
using BoardKings.Analytics.Events.Preloading;
using UnityEngine;
using BoardKings.Game.StartupSequence.Context;
using strange.extensions.promise.api;
using MideRel.Utils;
using strange.extensions.promise.impl;
using MideRel.ServerComms.GameServerComms;

namespace BoardKings.Game.StartupSequence.Commands
{
    public class LoginCommand : BaseStartupCommand
    {
        #region Constants
        /// <summary>
        /// The length in seconds of the fake progress ramp.
        /// </summary>
        private const float FakeProgressTime = 2f;
        #endregion Constants

        #region Private members
        /// <summary>
        /// Kept so LoginCallback can stop the ramp once the real response arrives.
        /// </summary>
        private Coroutine _fakeProgressRoutine;
        #endregion Private members

        #region Dependencies
        [Inject]
        public IBKLoadingService LoadingService { get; private set; }

        [Inject]
        public IGameServerMediatorService GameServerMediatorService { get; set; }

        [Inject]
        public ResponseLoginSuccessSignal ResponseLoginSuccessSignal { get; set; }

        [Inject]
        public ShowPopupSignal ShowPopupSignal { get; private set; }
        #endregion Dependencies

        //-------------------------------------------------------------------------------------------------------------
        protected override void InternalExecute(bool forceFail)
        {
            // Only LoginCallback calls Release. On failure the command stays retained while the
            // error popup is shown.
            Retain();

            // The device id is always sent, and the Facebook fields may be null when the session
            // is not a Facebook session.
            string udid = SessionModel.PlayerIdentifier.UniqueDeviceId;

            RequestLoginData loginData = new RequestLoginData(udid)
            {
                FBID = LoginContext.FacebookId,
                FBAccessToken = LoginContext.FacebookAccessToken,
                CountryCode = LoginContext.CountryCode,
                FBBusinessToken = LoginContext.FacebookBusinessToken,
                TPID = LoginContext.ThirdPartyId,

                // When selecting existing avatar, the id will be used here
                SelectedAvatarId = LoginContext.SelectedAvatarId,

                // When creating a new avatar, these values will be sent, and the id will return
                Name = LoginContext.ChosenPlayerName
            };

            ReportStartToAnalytics();

            IPromise<ServerResponseLogin> loginPromise = StartLogin(loginData, forceFail);

            // A response is handled by LoginCallback, and a rejection goes to OnLoginFailed.
            loginPromise.Then(LoginCallback)
                        .Fail(OnLoginFailed);
        }

        //-------------------------------------------------------------------------------------------------------------
        private IPromise<ServerResponseLogin> StartLogin(RequestLoginData loginData, bool forceFail)
        {
            IPromise<ServerResponseLogin> promise = null;
            if(forceFail == false)
            {
                promise = GameServerMediatorService.RequestLogin(loginData);
                // The ramp starts only for a real request. A forced failure gets no fake progress.
                _fakeProgressRoutine = JellyMonoHelper.HelperGameObject.StartCoroutine(FakeLoginProgress());
            }
            else
            {
                promise = new Promise<ServerResponseLogin>();
                // The rejection is a plain Exception, so OnLoginFailed shows no popup for it and
                // only reports analytics.
                promise.ReportFail(new System.Exception(FORCE_FAIL_MESSAGE));
            }

            return promise;
        }

        //-------------------------------------------------------------------------------------------------------------
        #region Fake progress
        private IEnumerator FakeLoginProgress()
        {
            float timePassed = 0;
            while (timePassed < FakeProgressTime)
            {
                // Progress is reported before time is added, so the first frame reports 0. For
                // example, at 0.5 s the value is 0.25. The loop ends once 2 s have passed, and
                // then 1 is reported.
                LoadingService.ReportProgress<LoginCommand>(timePassed / FakeProgressTime);
                timePassed += Time.deltaTime;

                yield return null;
            }

            LoadingService.ReportProgress<LoginCommand>(1);
        }
        #endregion Fake progress

        #region Callbacks
        private void OnLoginFailed(System.Exception exception)
        {
            // Only game server communication exceptions lead to a popup. Every other exception
            // reaches analytics alone.
            GameServerCommunicationException<ServerResponseLogin> loginException = exception as GameServerCommunicationException<ServerResponseLogin>;
            
            if (loginException != null)
            {
                Response<ServerResponseLogin> loginResponse = loginException.Response;
                if ((loginResponse == null) ||
                    (loginResponse.ServerResponse == null) ||
                    (loginResponse.ServerResponse.ResponseStatus != ResponseStatusType.Ok))
                {
                    // These are server communication errors
                    ShowPopupSignal.Dispatch(new ShowPopupData(PopupType.SomethingWrong, loginException.ErrorCode, PopupPriorityType.Critical));
                }
                else if (loginResponse.ResponseData.Result == ServerResponseStatusType.ClientOutdated ||
                         loginResponse.ResponseData.Result == ServerResponseStatusType.ServerOutdated)
                {
                    ShowPopupSignal.Dispatch(new ShowPopupData(PopupType.BreakingChanges, null, PopupPriorityType.Critical));
                }
                else if (loginResponse.ResponseData.Result == ServerResponseStatusType.LoginValidationError)
                {
                    // A login validation error is shown as a Facebook connection problem.
                    ShowPopupSignal.Dispatch(new ShowPopupData(PopupType.CantConnectFacebook, null, PopupPriorityType.Critical));
                }
                else if (loginResponse.ResponseData.Result != ServerResponseStatusType.OK)
                {
                    // These are game server errors
                    ShowPopupSignal.Dispatch(new ShowPopupData(PopupType.SomethingWrong, loginException.ErrorCode, PopupPriorityType.Critical));
                }
                else
                {
                    // Do nothing, this server response exception is actually very rare, as most server errors will
                    // be sent as a success from the server, and then will contain ResponseStatusType.Error
                    // This exception is used only for, for example, when the server is reporting outdated
                }
            }


            // Analytics is reported for every failure, whichever popup was shown.
            ReportEndToAnalytics(false, exception);
        }


        //-------------------------------------------------------------------------------------------------------------
        private void LoginCallback(ServerResponseLogin loginResponse)
        {
            LoginContext loginContext = LoginContext;
            // The response is stored before anything else, because later commands (video rewards,
            // navigation offer, level-up and friend badge) read LoginContext.LoginResponse.
            loginContext.LoginResponse = loginResponse;

            SessionModel.Initalize(loginResponse);
            BKAnalyticsManager.ApplyServerSessionCommonProperties(loginResponse.AnalyticsProperties);
            BKAnalyticsManager.ApplyServerSessionStartProperties(loginResponse.SessionStartAnalyticsProperties);

            ResponseLoginSuccessSignal.Dispatch(loginResponse);
            
            // Full progress is reported first, and then the ramp is stopped so no later frame can
            // report a lower value.
            LoadingService.ReportProgress<LoginCommand>(1);

            if(_fakeProgressRoutine != null)
            {
                JellyMonoHelper.HelperGameObject.StopCoroutine(_fakeProgressRoutine);
                _fakeProgressRoutine = null;
            }

            ReportEndToAnalytics(true);

            Release();
        }
        #endregion Callbacks

        #region Analytics
        private void ReportStartToAnalytics()
        {
            BKAnalyticsEventLoginStart analyticsEvent = new BKAnalyticsEventLoginStart();
            ReportPreloadingAnalyticsEvent(analyticsEvent);
        }

        //-------------------------------------------------------------------------------------------------------------
        private void ReportEndToAnalytics(bool didSucceed, System.Exception exception = null)
        {
            BKAnalyticsEventLoginEnd analyticsEvent = new BKAnalyticsEventLoginEnd
            {
                DidSucceed = didSucceed
            };

            if (didSucceed == false)
            {
                // Server exceptions supply their own error code and message. Any other exception
                // is described through PopulateErrorProperties as ServerLoginFailed.
                GameServerCommunicationException<ServerResponseLogin> loginException = exception as GameServerCommunicationException<ServerResponseLogin>;

                if(loginException != null)
                {
                    analyticsEvent.ErrorCode = loginException.ErrorCode.ToString();
                    analyticsEvent.ErrorMessage = loginException.Message;
                }
                else
                {
                    PopulateErrorProperties(analyticsEvent, ClientReportableEventType.ServerLoginFailed, exception);
                }
            }

            ReportPreloadingAnalyticsEvent(analyticsEvent);
        }
        #endregion Analytics
    }
}
