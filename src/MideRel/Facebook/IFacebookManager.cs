/*
 * Declares the game-facing Facebook entry point: initialization with an app id and SDK settings,
 * the two kinds of login, logout, revoke and app events. Graph API and dialog calls are reached
 * through Web.
 */
using System;
using System.Collections.Generic;
using Facebook.Unity;
using MideRel.Facebook.DataTypes.Permissions;
using MideRel.Facebook.DataTypes.SdkCallResults;

namespace MideRel.Facebook
{
	public interface IFacebookManager
	{
		event Action<bool> UnityVisibilityChanged;

		bool IsInitialized { get; }
		bool IsLoggedIn { get; }
		IFacebookWebInterface Web { get; }

		/// <summary>
		/// Only the two callbacks and appId must be given; the setup flags default to true,
		/// authResponse and sdkMediator to null, and the locale to "en_US".
		/// </summary>
		void Initialize(Action<FacebookSdkInitializedResult> initializedCallback, Action<FacebookSdkCallFailReason> initializeFailedCallback, string appId, bool cookie = true, bool logging = true, bool status = true, bool xfbml = true, bool frictionlessRequests = true, string authResponse = null, string jsSdkLocale = "en_US", IFacebookSdkMediator sdkMediator = null);
		/// <summary>
		/// Logs in with an existing token, where the next overload asks for the given permissions
		/// instead.
		/// </summary>
		void Login(AccessToken accessToken, Action<FacebookSdkLoginResult> loginSuccessCallback, Action<FacebookSdkCallFailReason> loginFailedCallback);
		void Login(FacebookRequestedPermission[] permissions, Action<FacebookSdkLoginResult> loginSuccessCallback, Action<FacebookSdkCallFailReason> loginFailedCallback);
		void LogOut(Action successCallback, Action<FacebookSdkCallFailReason, string> failedCallback);
		void RevokeLogin(Action<bool> callback);
		void LogAppEvent(string eventName, float? value, Dictionary<string, object> parameters, Action<FacebookSdkCallFailReason, string> apiCallFailedCallback);
	}
}
