/*
 * Makes one GET Graph API call for the player's full data, deserializes the raw JSON into
 * LastFullUserData and completes the current process. Without an initialized, logged-in SDK it
 * fails at once and makes no call.
 */
using BoardKings.External.Facebook.Data;
using Facebook.Unity;
using MideRel.Facebook;
using MideRel.Facebook.DataTypes.SdkCallResults;
using MideRel.Logs;
using Newtonsoft.Json;

namespace BoardKings.External.Facebook.Processors.UserData
{
	/// <summary>
	/// Fetches the logged-in player's profile, permissions and friends from the Graph API.
	/// </summary>
	public class DefaultGetFullUserDataProcessor : BaseFacebookProcessor, IGetFullUserDataProcessor
	{
		private readonly IBKFacebookService _facebookService;

		public DefaultGetFullUserDataProcessor(IFacebookManager facebookManager, IBKFacebookService facebookService)
			: base(facebookManager)
		{
			_facebookService = facebookService;
		}

		/// <summary>
		/// Holds the last successful result; a failed call leaves the previous value in place.
		/// </summary>
		public FacebookFullUserData LastFullUserData { get; private set; }

		protected override void InternalProcess()
		{
			if (!FacebookManager.IsInitialized || !FacebookManager.IsLoggedIn)
			{
				CurrentProcess.ReportFail(null);
				return;
			}
			FacebookManager.Web.ApiCall(FacebookConsts.ME_FULL_USER_DATA_API_REQUEST, HttpMethod.GET, OnApiCallSucceeded, OnApiCallFailed);
		}

		private void OnApiCallSucceeded(FacebookSdkApiCallResult result)
		{
			// The property is set before Dispatch, so listeners that read it on completion see the
			// new data.
			LastFullUserData = JsonConvert.DeserializeObject<FacebookFullUserData>(result.RawResult);
			CurrentProcess.Dispatch();
		}

		private void OnApiCallFailed(FacebookSdkCallFailReason failReason, string message)
		{
			JalsaVio.Log($"Unable to get the Facebook user data: {failReason} {message}", LogLevelType.Error);
			LastFailReason = failReason;
			CurrentProcess.ReportFail(null);
		}
	}
}
