/*
 * Every operation answers through success and failure callbacks rather than return values.
 * Failures carry a FacebookSdkCallFailReason, and most of them also carry a message string;
 * Initialize and the two login calls pass the reason alone. The interface fixes only this shape:
 * DefaultFacebookSdkMediator, for instance, calls every callback before returning, so callers must
 * not rely on a callback running later.
 */
using System;
using System.Collections.Generic;
using Facebook.Unity;
using MideRel.Facebook.DataTypes.Permissions;
using MideRel.Facebook.DataTypes.Requests;
using MideRel.Facebook.DataTypes.SdkCallResults;

namespace MideRel.Facebook
{
	/// <summary>
	/// The layer over the Facebook SDK that the manager talks to.
	/// </summary>
	public interface IFacebookSdkMediator
	{
		event Action<bool> UnityVisibilityChanged;

		bool IsSdkInitialized { get; }
		bool IsLoggedIn { get; }
		/// <summary>
		/// In DefaultFacebookSdkMediator, IsLoggedIn is defined as this token not being null, so
		/// the two always agree there.
		/// </summary>
		AccessToken CurrentAccessToken { get; }

		void Initialize(string appId, Action<FacebookSdkInitializedResult> initializedCallback, Action<FacebookSdkCallFailReason> initializeFailedCallback, bool cookie, bool logging, bool status, bool xfbml, bool frictionlessRequests, string authResponse, string jsSdkLocale);
		/// <summary>
		/// Read and publish permissions are requested by separate calls;
		/// FacebookRequestedPermissionScope can split a mixed list into the two sets first.
		/// </summary>
		void LoginWithReadPermissions(FacebookRequestedPermission[] permissions, Action<FacebookSdkLoginResult> loginSuccessCallback, Action<FacebookSdkCallFailReason> loginFailedCallback);
		void LoginWithPublishPermissions(FacebookRequestedPermission[] permissions, Action<FacebookSdkLoginResult> loginSuccessCallback, Action<FacebookSdkCallFailReason> loginFailedCallback);
		/// <summary>
		/// Answers with a string array and a flag about the given token. DefaultFacebookSdkMediator
		/// passes an empty array and sets the flag when the token is null or differs from
		/// CurrentAccessToken.
		/// </summary>
		void IsAccessTokenSynchronized(AccessToken accessToken, Action<string[], bool> callback);
		void LogOut(Action successCallback, Action<FacebookSdkCallFailReason, string> failedCallback);
		void RevokeLogin(Action<bool> callback);
		/// <summary>
		/// The query and formData go with the HTTP method to the Graph API, and the answer comes
		/// back as raw JSON in FacebookSdkApiCallResult.
		/// </summary>
		void ApiCall(string query, HttpMethod httpMethod, Action<FacebookSdkApiCallResult> resultCallback, Action<FacebookSdkCallFailReason, string> failedCallback, IDictionary<string, string> formData);
		void PostToWall(FacebookPostToWallRequest request, Action<FacebookSdkShareCallResult> resultCallback, Action<FacebookSdkCallFailReason, string> failedCallback);
		void SendAppInvite(FacebookAppInviteRequest request, Action<FacebookSdkAppRequestResult> resultCallback, Action<FacebookSdkCallFailReason, string> failedCallback);
		void SendOGActionInvite(FacebookOGActionInviteRequest request, Action<FacebookSdkAppRequestResult> resultCallback, Action<FacebookSdkCallFailReason, string> failedCallback);
		void LogAppEvent(string eventName, float? value, Dictionary<string, object> parameters, Action<FacebookSdkCallFailReason, string> failedCallback);
		void LogPurchaseEvent(float value, string currency, Dictionary<string, object> parameters, Action<FacebookSdkCallFailReason, string> failedCallback);
		/// <summary>
		/// quantityMin, quantityMax and testCurrency are nullable or optional extras; the payment
		/// answer arrives as raw JSON in FacebookSdkPayApiCallResult.
		/// </summary>
		void CanvasPay(string productId, int quantity, int? quantityMin, int? quantityMax, string requestId, string pricepointId, string testCurrency, Action<FacebookSdkPayApiCallResult> resultCallback, Action<FacebookSdkCallFailReason, string> failedCallback);
	}
}
