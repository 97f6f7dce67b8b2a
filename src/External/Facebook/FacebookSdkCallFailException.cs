/*
 * Exception that carries a FacebookSdkCallFailReason; BKFacebookService fails its login promise
 * with it.
 */
using System;
using MideRel.Facebook.DataTypes.SdkCallResults;

namespace BoardKings.External.Facebook
{
	public class FacebookSdkCallFailException : Exception
	{
		public FacebookSdkCallFailReason FacebookSdkCallFailReason { get; set; }

		public FacebookSdkCallFailException(FacebookSdkCallFailReason facebookSdkCallFailReason)
		{
			FacebookSdkCallFailReason = facebookSdkCallFailReason;
		}
	}
}
