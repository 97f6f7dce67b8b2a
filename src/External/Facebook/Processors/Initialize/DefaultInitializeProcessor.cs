/*
 * Initializes the Facebook SDK with the app id from FacebookConfiguration and settles its promise
 * from the SDK callbacks.
 */
using MideRel.Configuration.Interfaces;
using MideRel.Facebook;
using MideRel.Facebook.DataTypes.SdkCallResults;
using MideRel.FacebookAdvanced.Configuration;
using MideRel.Logs;

namespace BoardKings.External.Facebook.Processors.Initialize
{
	public class DefaultInitializeProcessor : BaseFacebookProcessor
	{
		private const string INITIALIZE_ERROR_FORMAT = "Unable to initialize: {0}";

		private readonly IConfigurationManager _configurationManager;

		public DefaultInitializeProcessor(IFacebookManager facebookManager, IConfigurationManager configurationManager)
			: base(facebookManager)
		{
			_configurationManager = configurationManager;
		}

		protected override void InternalProcess()
		{
			// When the SDK is already initialized, the promise succeeds at once without calling
			// the SDK again.
			if (FacebookManager.IsInitialized)
			{
				CurrentProcess.Dispatch();
				return;
			}
			string facebookAppId = GetFacebookAppId();
			// A missing configuration or an empty app id fails with LastFailReason still None,
			// because only OnInitializeFailed records a reason.
			if (string.IsNullOrEmpty(facebookAppId))
			{
				CurrentProcess.ReportFail(null);
			}
			else
			{
				FacebookManager.Initialize(OnInitializeSucceeded, OnInitializeFailed, facebookAppId, true, true, true, true, true, null, "en_US", null);
			}
		}

		private void OnInitializeSucceeded(FacebookSdkInitializedResult result)
		{
			CurrentProcess.Dispatch();
		}

		/// <summary>
		/// Records the reason before failing the promise so that fail handlers can read
		/// LastFailReason.
		/// </summary>
		private void OnInitializeFailed(FacebookSdkCallFailReason failReason)
		{
			JalsaVio.Log($"Unable to initialize: {failReason}", LogLevelType.Error);
			LastFailReason = failReason;
			CurrentProcess.ReportFail(null);
		}

		private string GetFacebookAppId()
		{
			FacebookConfiguration configuration = _configurationManager.GetConfiguration<FacebookConfiguration>();
			if (configuration == null)
			{
				return null;
			}
			return configuration.AppId;
		}
	}
}
