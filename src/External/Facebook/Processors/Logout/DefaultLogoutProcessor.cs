/*
 * Logs the player out through the manager and completes the current process. When the SDK is not
 * initialized or nobody is logged in, there is nothing to do, so it completes successfully at
 * once.
 */
using MideRel.Facebook;
using MideRel.Facebook.DataTypes.SdkCallResults;
using MideRel.Logs;

namespace BoardKings.External.Facebook.Processors.Logout
{
	public class DefaultLogoutProcessor : BaseFacebookProcessor
	{
		public DefaultLogoutProcessor(IFacebookManager facebookManager)
			: base(facebookManager)
		{
		}

		protected override void InternalProcess()
		{
			if (!FacebookManager.IsInitialized || !FacebookManager.IsLoggedIn)
			{
				CurrentProcess.Dispatch();
				return;
			}
			FacebookManager.LogOut(OnLogoutSucceeded, OnLogoutFailed);
		}

		private void OnLogoutSucceeded()
		{
			CurrentProcess.Dispatch();
		}

		private void OnLogoutFailed(FacebookSdkCallFailReason failReason, string message)
		{
			JalsaVio.Log($"Facebook logout failed. Reason: {failReason} {message}", LogLevelType.Error);
			// The reason is stored for callers before the failure is reported.
			LastFailReason = failReason;
			CurrentProcess.ReportFail(null);
		}
	}
}
