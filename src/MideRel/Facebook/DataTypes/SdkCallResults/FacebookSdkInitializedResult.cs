/*
 * The state passed to an initialize callback: whether the SDK is ready, whether a user is logged
 * in and whether an access token exists, set only by the constructor.
 */
namespace MideRel.Facebook.DataTypes.SdkCallResults
{
	public class FacebookSdkInitializedResult
	{
		public FacebookSdkInitializedResult(bool isSdkInitialized, bool isLoggedIn, bool hasAccessToken)
		{
			IsSdkInitialized = isSdkInitialized;
			IsLoggedIn = isLoggedIn;
			HasAccessToken = hasAccessToken;
		}

		public bool IsSdkInitialized { get; private set; }
		public bool IsLoggedIn { get; private set; }
		public bool HasAccessToken { get; private set; }
	}
}
