/*
 * Wraps an IFacebookSdkMediator behind guarded calls. Initialize picks the mediator and must come
 * first: until then _sdkMediator is null, and most calls report SdkIsNotInitialized through their
 * fail callback instead of reaching the SDK. Results come back only through callbacks. Permission
 * login runs as a chain: read permissions first, then publish permissions only if any were
 * requested and the read step was not canceled. The mediator's visibility event is relayed through
 * the class's own UnityVisibilityChanged event.
 */
using System;
using System.Collections.Generic;
using Facebook.Unity;
using MideRel.Extensions;
using MideRel.Facebook.DataTypes.Permissions;
using MideRel.Facebook.DataTypes.Requests;
using MideRel.Facebook.DataTypes.SdkCallResults;
namespace MideRel.Facebook
{
	public class FacebookManager : IFacebookManager, IFacebookWebInterface
	{
		private const string SDK_IS_NOT_INITIALIZED_ERROR_STRING = "Facebook SDK is not initialized";
		private const string OPEN_GRAPH_REQUEST_IS_NULL = "Open graph request is null";
		/// <summary>
		/// Null until Initialize, and IsInitialized and IsLoggedIn read false while it is null.
		/// Initialize replaces it on every call.
		/// </summary>
		private IFacebookSdkMediator _sdkMediator;
		public event Action<bool> UnityVisibilityChanged;
		public FacebookManager()
		{
		}
		/// <summary>
		/// Reached from the mediator's visibility event through OnUnityVisibillityChangedInternal,
		/// and re-raises it to this class's subscribers.
		/// </summary>
		private void OnUnityVisibilityChanged(bool isVisible)
		{
			var handledEvent = UnityVisibilityChanged;
			handledEvent.SafeInvoke(isVisible);
		}
		public void RevokeLogin(Action<bool> callback)
		{
			// Checks only that a mediator exists, not IsInitialized. With no mediator the callback
			// gets false.
			if (null == _sdkMediator) {
				callback.SafeInvoke(false);
				return;
			}
			_sdkMediator.RevokeLogin(callback);
		}
		public void LogOut(Action successCallback, Action<FacebookSdkCallFailReason, string> failedCallback)
		{
			if (!IsInitialized) {
				failedCallback.SafeInvoke(FacebookSdkCallFailReason.SdkIsNotInitialized, SDK_IS_NOT_INITIALIZED_ERROR_STRING);
				return;
			}
			_sdkMediator.LogOut(successCallback, failedCallback);
		}
		/// <summary>
		/// Token login: the token must be non-empty and the SDK initialized, and the mediator
		/// checks the token before it becomes the current one.
		/// </summary>
		public void Login(AccessToken accessToken, Action<FacebookSdkLoginResult> loginSuccessCallback, Action<FacebookSdkCallFailReason> loginFailedCallback)
		{
			LoginWithAccessToken(accessToken, loginSuccessCallback, loginFailedCallback);
		}
		public void Login(FacebookRequestedPermission[] permissions, Action<FacebookSdkLoginResult> loginSuccessCallback, Action<FacebookSdkCallFailReason> loginFailedCallback)
		{
			// A null list becomes empty, so the scope yields no publish permissions and the chain
			// stops after the read login.
			if (null == permissions) {
				permissions = new FacebookRequestedPermission[0];
			}
			FacebookRequestedPermissionScope scope = new FacebookRequestedPermissionScope(permissions);
			FacebookRequestedPermission[] readPermissions = scope.GetReadPermissions();
			FacebookRequestedPermission[] publishPermissions = scope.GetPublishPermissions();
			// The read login runs first and its result goes to OnLoginWithReadPermissionsFinished
			// with the publish permissions captured. A read failure goes straight to
			// loginFailedCallback.
			LoginWithReadPermissions(readPermissions, delegate(FacebookSdkLoginResult readLoginResult) {
				OnLoginWithReadPermissionsFinished(readLoginResult, publishPermissions, loginSuccessCallback, loginFailedCallback);
			}, delegate(FacebookSdkCallFailReason readLoginFailReason) {
				loginFailedCallback.SafeInvoke(readLoginFailReason);
			});
		}
		public void Initialize(Action<FacebookSdkInitializedResult> initializedCallback, Action<FacebookSdkCallFailReason> initializeFailedCallback, string appId, bool cookie = true, bool logging = true, bool status = true, bool xfbml = true, bool frictionlessRequests = true, string authResponse = null, string jsSdkLocale = "en_US", IFacebookSdkMediator sdkMediator = null)
		{
			// A caller can pass its own mediator; otherwise a DefaultFacebookSdkMediator is
			// created.
			if (null == sdkMediator) {
				_sdkMediator = new DefaultFacebookSdkMediator();
			} else {
				_sdkMediator = sdkMediator;
			}
			// Subscribing before either branch relays the visibility event whether or not
			// initialization still has to run.
			SubscribeToSdkMediatorEvents(_sdkMediator);
			// If the mediator already reports the SDK initialized, no second Initialize is sent.
			// The callback gets the current state at once: the initialized flag, the login flag
			// and whether a current access token exists.
			if (IsInitialized) {
				initializedCallback.SafeInvoke(new FacebookSdkInitializedResult(_sdkMediator.IsSdkInitialized, _sdkMediator.IsLoggedIn, _sdkMediator.CurrentAccessToken != null));
			} else {
				_sdkMediator.Initialize(appId, initializedCallback, initializeFailedCallback, cookie, logging, status, xfbml, frictionlessRequests, authResponse, jsSdkLocale);
			}
		}
		public void ApiCall(string query, HttpMethod httpMethod, Action<FacebookSdkApiCallResult> resultCallback, Action<FacebookSdkCallFailReason, string> apiCallFailedCallback, IDictionary<string, string> formData = null)
		{
			if (!IsInitialized) {
				apiCallFailedCallback.SafeInvoke(FacebookSdkCallFailReason.SdkIsNotInitialized, SDK_IS_NOT_INITIALIZED_ERROR_STRING);
				return;
			}
			_sdkMediator.ApiCall(query, httpMethod, resultCallback, apiCallFailedCallback, formData);
		}
		public void PostToWall(FacebookPostToWallRequest request, Action<FacebookSdkShareCallResult> resultCallback, Action<FacebookSdkCallFailReason, string> apiCallFaildCallback)
		{
			if (IsInitialized) {
				_sdkMediator.PostToWall(request, resultCallback, apiCallFaildCallback);
			} else {
				apiCallFaildCallback.SafeInvoke(FacebookSdkCallFailReason.SdkIsNotInitialized, SDK_IS_NOT_INITIALIZED_ERROR_STRING);
			}
		}
		public void PostOpenGraph(FacebookPostOpenGraphRequest request, Action<FacebookSdkApiCallResult> resultCallback, Action<FacebookSdkCallFailReason, string> apiCallFailedCallback)
		{
			if (!IsInitialized) {
				apiCallFailedCallback.SafeInvoke(FacebookSdkCallFailReason.SdkIsNotInitialized, SDK_IS_NOT_INITIALIZED_ERROR_STRING);
				return;
			}
			// Initialization is checked before the null request, so before Initialize even a null
			// request reports SdkIsNotInitialized.
			if (null == request) {
				apiCallFailedCallback.SafeInvoke(FacebookSdkCallFailReason.QueryIsEmpty, OPEN_GRAPH_REQUEST_IS_NULL);
				return;
			}
			// The request goes out as a POST through ApiCall, with QueryBase as the query and
			// Parameters as form data.
			ApiCall(request.QueryBase, HttpMethod.POST, resultCallback, apiCallFailedCallback, request.Parameters);
		}
		public void SendAppInvite(FacebookAppInviteRequest request, Action<FacebookSdkAppRequestResult> resultCallback, Action<FacebookSdkCallFailReason, string> apiCallFailedCallback)
		{
			// Here the null request is checked first, the reverse of PostOpenGraph, so a null
			// request reports QueryIsEmpty even before Initialize.
			if (null == request) {
				apiCallFailedCallback.SafeInvoke(FacebookSdkCallFailReason.QueryIsEmpty, OPEN_GRAPH_REQUEST_IS_NULL);
				return;
			}
			if (!IsInitialized) {
				apiCallFailedCallback.SafeInvoke(FacebookSdkCallFailReason.SdkIsNotInitialized, SDK_IS_NOT_INITIALIZED_ERROR_STRING);
				return;
			}
			_sdkMediator.SendAppInvite(request, resultCallback, apiCallFailedCallback);
		}
		public void SendOGActionInvite(FacebookOGActionInviteRequest request, Action<FacebookSdkAppRequestResult> resultCallback, Action<FacebookSdkCallFailReason, string> apiCallFailedCallback)
		{
			// The fail callback is null-checked once and then invoked directly. With a null
			// callback, both early failures return silently.
			bool safeCallback = (null != apiCallFailedCallback);
			if (null == request) {
				if (safeCallback) {
					apiCallFailedCallback(FacebookSdkCallFailReason.QueryIsEmpty, OPEN_GRAPH_REQUEST_IS_NULL);
				}
				return;
			}
			if (!IsInitialized) {
				if (safeCallback) {
					apiCallFailedCallback(FacebookSdkCallFailReason.SdkIsNotInitialized, SDK_IS_NOT_INITIALIZED_ERROR_STRING);
				}
				return;
			}
			_sdkMediator.SendOGActionInvite(request, resultCallback, apiCallFailedCallback);
		}
		public void LogAppEvent(string eventName, float? value, Dictionary<string, object> parameters, Action<FacebookSdkCallFailReason, string> apiCallFailedCallback)
		{
			if (!IsInitialized) {
				apiCallFailedCallback.SafeInvoke(FacebookSdkCallFailReason.SdkIsNotInitialized, SDK_IS_NOT_INITIALIZED_ERROR_STRING);
				return;
			}
			_sdkMediator.LogAppEvent(eventName, value, parameters, apiCallFailedCallback);
		}
		public void LogPurchaseEvent(float value, string currency, Dictionary<string, object> parameters = null, Action<FacebookSdkCallFailReason, string> failedCallback = null)
		{
			_sdkMediator.LogPurchaseEvent(value, currency, parameters, failedCallback);
		}
		/// <summary>
		/// Returns null rather than failing when the SDK is not initialized or nobody is logged in.
		/// Otherwise it wraps the Facebook SDK's static current token.
		/// </summary>
		public FacebookSdkLoginResult GetLoginResultForCurrentState()
		{
			if (!IsInitialized) {
				return null;
			}
			if (!IsLoggedIn) {
				return null;
			}
			return new FacebookSdkLoginResult(AccessToken.CurrentAccessToken);
		}
		/// <summary>
		/// The same instance serves as its own IFacebookWebInterface.
		/// </summary>
		public IFacebookWebInterface Web {
			get {
				return this;
			}
		}
		public bool IsInitialized {
			get {
				return _sdkMediator != null && _sdkMediator.IsSdkInitialized;
			}
		}
		public bool IsLoggedIn {
			get {
				return _sdkMediator != null && _sdkMediator.IsLoggedIn;
			}
		}
		public void Pay(string productId, int quantity = 1, string requestId = null, int? quantityMin = null, int? quantityMax = null, string pricepointId = null, string testCurrency = null, Action<FacebookSdkPayApiCallResult> resultCallback = null, Action<FacebookSdkCallFailReason, string> failCallback = null)
		{
			// Payment needs both initialization and a logged-in user. Either one missing is
			// reported as SdkIsNotInitialized with the same message.
			if (IsInitialized && IsLoggedIn) {
				_sdkMediator.CanvasPay(productId, quantity, quantityMin, quantityMax, requestId, pricepointId, testCurrency, resultCallback, failCallback);
			} else {
				failCallback.SafeInvoke(FacebookSdkCallFailReason.SdkIsNotInitialized, SDK_IS_NOT_INITIALIZED_ERROR_STRING);
			}
		}
		private void LoginWithAccessToken(AccessToken accessToken, Action<FacebookSdkLoginResult> loginSuccessCallback, Action<FacebookSdkCallFailReason> loginFailedCallback)
		{
			// A null token, or one with an empty TokenString, fails with AccessTokenIsEmpty before
			// initialization is checked.
			if (null == accessToken || string.IsNullOrEmpty(accessToken.TokenString)) {
				loginFailedCallback.SafeInvoke(FacebookSdkCallFailReason.AccessTokenIsEmpty);
				return;
			}
			if (!IsInitialized) {
				loginFailedCallback.SafeInvoke(FacebookSdkCallFailReason.SdkIsNotInitialized);
				return;
			}
			// The mediator reports the declined permissions and an error flag. On error the SDK's
			// current token is cleared and ApiCallException is reported. Otherwise the passed
			// token becomes current and the success result carries the declined permissions.
			_sdkMediator.IsAccessTokenSynchronized(accessToken, delegate(string[] declinedPermissions, bool error) {
				if (error) {
					AccessToken.CurrentAccessToken = null;
					loginFailedCallback.SafeInvoke(FacebookSdkCallFailReason.ApiCallException);
				} else {
					AccessToken.CurrentAccessToken = accessToken;
					FacebookSdkLoginResult loginResult = new FacebookSdkLoginResult(accessToken, declinedPermissions);
					loginSuccessCallback.SafeInvoke(loginResult);
				}
			});
		}
		private void LoginWithReadPermissions(FacebookRequestedPermission[] readPermissions, Action<FacebookSdkLoginResult> loginSuccessCallback, Action<FacebookSdkCallFailReason> loginFailedCallback)
		{
			if (!IsInitialized) {
				loginFailedCallback.SafeInvoke(FacebookSdkCallFailReason.SdkIsNotInitialized);
				return;
			}
			_sdkMediator.LoginWithReadPermissions(readPermissions, loginSuccessCallback, loginFailedCallback);
		}
		private void OnLoginWithReadPermissionsFinished(FacebookSdkLoginResult readPermmissionsLoginResult, FacebookRequestedPermission[] publishPermissions, Action<FacebookSdkLoginResult> loginSuccessCallback, Action<FacebookSdkCallFailReason> loginFailedCallback)
		{
			// A canceled read login goes to the success callback, not the fail one, so callers
			// must check Canceled on the result.
			if (readPermmissionsLoginResult.Canceled) {
				loginSuccessCallback.SafeInvoke(readPermmissionsLoginResult);
				return;
			}
			// Publish permissions are requested only when the scope found any. For example, a
			// request holding only read permissions ends here with the read result.
			bool isPublishPermissionsRequestNeeded = publishPermissions.Length > 0;
			if (!isPublishPermissionsRequestNeeded) {
				loginSuccessCallback.SafeInvoke(readPermmissionsLoginResult);
				return;
			}
			// A publish failure goes straight to loginFailedCallback. A finished publish login
			// goes on together with the earlier read result.
			LoginWithPublishPermissions(publishPermissions, delegate(FacebookSdkLoginResult publishLoginResult) {
				OnLoginWithPublishPermissionsFinished(readPermmissionsLoginResult, publishLoginResult, loginSuccessCallback);
			}, loginFailedCallback);
		}
		private void LoginWithPublishPermissions(FacebookRequestedPermission[] publishPermissions, Action<FacebookSdkLoginResult> loginSuccessCallback, Action<FacebookSdkCallFailReason> loginFailedCallback)
		{
			if (!IsInitialized) {
				loginFailedCallback.SafeInvoke(FacebookSdkCallFailReason.SdkIsNotInitialized);
				return;
			}
			_sdkMediator.LoginWithPublishPermissions(publishPermissions, loginSuccessCallback, loginFailedCallback);
		}
		private void OnLoginWithPublishPermissionsFinished(FacebookSdkLoginResult readPermmissionsLoginResult, FacebookSdkLoginResult publishPermmissionsLoginResult, Action<FacebookSdkLoginResult> loginSuccessCallback)
		{
			// If the publish step is invalid or canceled, the read result is reported as success,
			// so a user who declines publish access still ends up logged in with read permissions.
			if ((!publishPermmissionsLoginResult.IsValid) || publishPermmissionsLoginResult.Canceled) {
				loginSuccessCallback.SafeInvoke(readPermmissionsLoginResult);
				return;
			}
			loginSuccessCallback.SafeInvoke(publishPermmissionsLoginResult);
		}
		private void SubscribeToSdkMediatorEvents(IFacebookSdkMediator sdkMediator)
		{
			if (null == _sdkMediator) {
				return;
			}
			// Removing before adding keeps a single handler when Initialize is called again with
			// the same mediator.
			sdkMediator.UnityVisibilityChanged -= OnUnityVisibillityChangedInternal;
			sdkMediator.UnityVisibilityChanged += OnUnityVisibillityChangedInternal;
		}
		private void OnUnityVisibillityChangedInternal(bool isVisible)
		{
			OnUnityVisibilityChanged(isVisible);
		}
	}
}
