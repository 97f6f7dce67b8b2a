/*
 * Mirrors the mediator's Graph API and dialog calls and adds PostOpenGraph. PostOpenGraph takes a
 * FacebookPostOpenGraphRequest that bundles the query with its form parameters and answers like
 * ApiCall, with a FacebookSdkApiCallResult. Each call reports through a result callback or through
 * a failure callback that gets a reason and a message; formData on ApiCall may be left out.
 */
using System;
using System.Collections.Generic;
using Facebook.Unity;
using MideRel.Facebook.DataTypes.Requests;
using MideRel.Facebook.DataTypes.SdkCallResults;

namespace MideRel.Facebook
{
	/// <summary>
	/// The Graph API and dialog calls of the manager.
	/// </summary>
	public interface IFacebookWebInterface
	{
		void ApiCall(string query, HttpMethod httpMethod, Action<FacebookSdkApiCallResult> resultCallback, Action<FacebookSdkCallFailReason, string> apiCallFailedCallback, IDictionary<string, string> formData = null);
		void PostToWall(FacebookPostToWallRequest request, Action<FacebookSdkShareCallResult> resultCallback, Action<FacebookSdkCallFailReason, string> apiCallFaildCallback);
		void PostOpenGraph(FacebookPostOpenGraphRequest request, Action<FacebookSdkApiCallResult> resultCallback, Action<FacebookSdkCallFailReason, string> apiCallFailedCallback);
		void SendAppInvite(FacebookAppInviteRequest request, Action<FacebookSdkAppRequestResult> resultCallback, Action<FacebookSdkCallFailReason, string> apiCallFailedCallback);
		void SendOGActionInvite(FacebookOGActionInviteRequest request, Action<FacebookSdkAppRequestResult> resultCallback, Action<FacebookSdkCallFailReason, string> apiCallFailedCallback);
	}
}
