/*
 * Shared login flow in which a subclass supplies the SDK call and the critical-permission rule.
 * This class turns the SDK result into a dispatched or failed CurrentProcess with a recorded
 * reason.
 */
using System;
using BoardKings.Game.Processor;
using MideRel.Facebook;
using MideRel.Facebook.DataTypes.SdkCallResults;
using MideRel.Logs;
using strange.extensions.promise.api;
using strange.extensions.promise.impl;

namespace BoardKings.External.Facebook.Processors.Login
{
	public abstract class BaseLoginProcessor : BaseFacebookProcessor, IFacebookProcessor, IFailableFacebookProcessor, ILoginProcessor, IProcessor
	{
		private const string LOGIN_SUCCESS_FORMAT = "Facbook login successful {0}: {1}";

		private const string LOGIN_FAILED_FORMAT = "Facebook login failed. Reason: {0}";

		public FacebookSdkLoginResult LastLoginResult { get; private set; }

		protected BaseLoginProcessor(IFacebookManager facebookManager)
			: base(facebookManager)
		{
		}

		protected override void InternalProcess()
		{
			// Fails at once without a reason when the SDK is not initialized, which is why
			// BKFacebookService initializes first.
			if (!FacebookManager.IsInitialized)
			{
				CurrentProcess.ReportFail(null);
				return;
			}
			// Clears the previous result so that LastLoginResult is set only by a login that
			// passed every check.
			LastLoginResult = null;
			LastFailReason = FacebookSdkCallFailReason.None;
			PerformLogin(OnLoginSucceeded, OnLoginFailed);
		}

		protected void OnLoginSucceeded(FacebookSdkLoginResult loginResult)
		{
			// The checks run in order and the first match wins: cancel, missing token, invalid
			// result, then declined critical permissions. For example, a cancelled result reports
			// LoginCanceled, which FailLogin in BKFacebookService never answers with saved data.
			if (loginResult.Canceled)
			{
				OnLoginFailed(FacebookSdkCallFailReason.LoginCanceled);
			}
			else if (loginResult.AccessToken == null)
			{
				OnLoginFailed(FacebookSdkCallFailReason.AccessTokenIsEmpty);
			}
			else if (!loginResult.IsValid)
			{
				OnLoginFailed(FacebookSdkCallFailReason.LoginResultIsInvalid);
			}
			else if (!AreCriticalPermissionsApproved(loginResult))
			{
				OnLoginFailed(FacebookSdkCallFailReason.CriticalPermissionNotGranted);
			}
			else
			{
				LastLoginResult = loginResult;
				JalsaVio.Log($"Facbook login successful {GetType().Name}");
				CurrentProcess.Dispatch();
			}
		}

		protected void OnLoginFailed(FacebookSdkCallFailReason failReason)
		{
			JalsaVio.Log($"Facebook login failed. Reason: {failReason}", LogLevelType.Error);
			// Set before ReportFail so that fail handlers such as BKFacebookService.OnLoginFailed
			// read this reason rather than None.
			LastFailReason = failReason;
			CurrentProcess.ReportFail(null);
		}

		protected abstract void PerformLogin(Action<FacebookSdkLoginResult> success, Action<FacebookSdkCallFailReason> fail);

		protected abstract bool AreCriticalPermissionsApproved(FacebookSdkLoginResult loginResult);
	}
}
