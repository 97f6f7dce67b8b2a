/*
 * Answers every mediator call synchronously, before the call returns, without any network work.
 * Login state follows the SDK's static AccessToken.CurrentAccessToken, which LogOut and
 * RevokeLogin clear; Initialize only marks the mediator ready and reports that state. Logins
 * return the current token or a canceled result. The Graph API, dialog and payment calls report
 * ApiCallException through their failure callbacks, and app events only go to the JalsaVio log.
 */
using System;
using System.Collections.Generic;
using Facebook.Unity;
using MideRel.Facebook.DataTypes.Permissions;
using MideRel.Facebook.DataTypes.Requests;
using MideRel.Facebook.DataTypes.SdkCallResults;
using MideRel.Logs;

namespace MideRel.Facebook
{
	/// <summary>
	/// Mediator for a build without the Facebook SDK's native side: it initializes at once, the
	/// logged-in state is the SDK's current access token (none for a fresh user), a login dialog
	/// is answered as canceled, and calls that need a user fail; app events are only logged.
	/// </summary>
	public class DefaultFacebookSdkMediator : IFacebookSdkMediator
	{
		/// <summary>
		/// The message that Fail passes to every failure callback, whatever the call was.
		/// </summary>
		private const string NOT_LOGGED_IN = "No Facebook user is logged in";

		public event Action<bool> UnityVisibilityChanged;

		public bool IsSdkInitialized { get; private set; }

		public bool IsLoggedIn
		{
			// Logged in only means the SDK's static current token is set; its contents, such as
			// the token string, are not checked here.
			get { return CurrentAccessToken != null; }
		}

		public AccessToken CurrentAccessToken
		{
			get { return AccessToken.CurrentAccessToken; }
		}

		public void Initialize(string appId, Action<FacebookSdkInitializedResult> initializedCallback, Action<FacebookSdkCallFailReason> initializeFailedCallback, bool cookie, bool logging, bool status, bool xfbml, bool frictionlessRequests, string authResponse, string jsSdkLocale)
		{
			// Initialization cannot fail here, so initializeFailedCallback is not called and the
			// app id and setup flags are not read.
			IsSdkInitialized = true;
			if (initializedCallback != null)
			{
				// Both the logged-in flag and the has-token flag come from the same current token,
				// so in this mediator they always agree.
				initializedCallback(new FacebookSdkInitializedResult(true, IsLoggedIn, CurrentAccessToken != null));
			}
		}

		public void LoginWithReadPermissions(FacebookRequestedPermission[] permissions, Action<FacebookSdkLoginResult> loginSuccessCallback, Action<FacebookSdkCallFailReason> loginFailedCallback)
		{
			// Read and publish logins behave the same: the requested permissions and the failure
			// callback are not used.
			Login(loginSuccessCallback);
		}

		public void LoginWithPublishPermissions(FacebookRequestedPermission[] permissions, Action<FacebookSdkLoginResult> loginSuccessCallback, Action<FacebookSdkCallFailReason> loginFailedCallback)
		{
			Login(loginSuccessCallback);
		}

		private void Login(Action<FacebookSdkLoginResult> loginSuccessCallback)
		{
			if (loginSuccessCallback != null)
			{
				// With a current token, the result carries it and has no declined permissions.
				// Without one, the result is canceled, so the caller sees Canceled true and
				// IsValid false.
				loginSuccessCallback(IsLoggedIn ? new FacebookSdkLoginResult(CurrentAccessToken) : FacebookSdkLoginResult.CreateCanceled());
			}
		}

		/// <summary>
		/// Only the SDK's own current token counts as synchronized; any other token is an error.
		/// </summary>
		public void IsAccessTokenSynchronized(AccessToken accessToken, Action<string[], bool> callback)
		{
			if (callback != null)
			{
				// The permission array is always empty. The flag is true when the given token is
				// null or != the current token, for example passing null gives true and passing
				// CurrentAccessToken itself gives false.
				callback(new string[0], accessToken == null || accessToken != CurrentAccessToken);
			}
		}

		public void LogOut(Action successCallback, Action<FacebookSdkCallFailReason, string> failedCallback)
		{
			// Clearing the SDK's static token makes IsLoggedIn false for every reader of
			// CurrentAccessToken; failedCallback is not called.
			AccessToken.CurrentAccessToken = null;
			if (successCallback != null)
			{
				successCallback();
			}
		}

		public void RevokeLogin(Action<bool> callback)
		{
			// Has the same effect as LogOut, and the callback always gets true.
			AccessToken.CurrentAccessToken = null;
			if (callback != null)
			{
				callback(true);
			}
		}

		public void ApiCall(string query, HttpMethod httpMethod, Action<FacebookSdkApiCallResult> resultCallback, Action<FacebookSdkCallFailReason, string> failedCallback, IDictionary<string, string> formData)
		{
			// Fails without looking at the query, method or form data, so callers get the
			// not-logged-in message even while a token is set.
			Fail(failedCallback);
		}

		public void PostToWall(FacebookPostToWallRequest request, Action<FacebookSdkShareCallResult> resultCallback, Action<FacebookSdkCallFailReason, string> failedCallback)
		{
			Fail(failedCallback);
		}

		public void SendAppInvite(FacebookAppInviteRequest request, Action<FacebookSdkAppRequestResult> resultCallback, Action<FacebookSdkCallFailReason, string> failedCallback)
		{
			Fail(failedCallback);
		}

		public void SendOGActionInvite(FacebookOGActionInviteRequest request, Action<FacebookSdkAppRequestResult> resultCallback, Action<FacebookSdkCallFailReason, string> failedCallback)
		{
			Fail(failedCallback);
		}

		public void LogAppEvent(string eventName, float? value, Dictionary<string, object> parameters, Action<FacebookSdkCallFailReason, string> failedCallback)
		{
			// Only the name and value are logged, at Trace, so the line appears only when
			// JalsaVio's logger lets Trace through; the parameters are dropped and failedCallback
			// is not called.
			JalsaVio.Log("Facebook app event {0} ({1})", LogLevelType.Trace, eventName, value);
		}

		public void LogPurchaseEvent(float value, string currency, Dictionary<string, object> parameters, Action<FacebookSdkCallFailReason, string> failedCallback)
		{
			JalsaVio.Log("Facebook purchase event {0} {1}", LogLevelType.Trace, value, currency);
		}

		public void CanvasPay(string productId, int quantity, int? quantityMin, int? quantityMax, string requestId, string pricepointId, string testCurrency, Action<FacebookSdkPayApiCallResult> resultCallback, Action<FacebookSdkCallFailReason, string> failedCallback)
		{
			Fail(failedCallback);
		}

		private static void Fail(Action<FacebookSdkCallFailReason, string> failedCallback)
		{
			if (failedCallback != null)
			{
				// Every failure reports ApiCallException with NOT_LOGGED_IN, so callers cannot
				// tell the calls apart by reason or message.
				failedCallback(FacebookSdkCallFailReason.ApiCallException, NOT_LOGGED_IN);
			}
		}
	}
}
