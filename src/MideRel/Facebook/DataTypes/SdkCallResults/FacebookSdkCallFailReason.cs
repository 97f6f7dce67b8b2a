/*
 * Reasons that SDK calls report through failure callbacks; None is the enum's default value.
 */
namespace MideRel.Facebook.DataTypes.SdkCallResults
{
	public enum FacebookSdkCallFailReason
	{
		None,
		SdkIsNotInitialized,
		AccessTokenIsEmpty,
		QueryIsEmpty,
		ApiCallException,
		LoginCanceled,
		LoginResultIsInvalid,
		CriticalPermissionNotGranted
	}
}
