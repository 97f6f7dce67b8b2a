namespace MideRel.Facebook.DataTypes.SdkCallResults
{
	/// <summary>
	/// Answer of an app request dialog, as the raw JSON the service returned.
	/// </summary>
	public class FacebookSdkAppRequestResult
	{
		public FacebookSdkAppRequestResult(string rawResult)
		{
			RawResult = rawResult;
		}

		public string RawResult { get; private set; }
	}
}
