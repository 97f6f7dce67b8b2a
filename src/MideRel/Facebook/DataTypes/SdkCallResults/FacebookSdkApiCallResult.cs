namespace MideRel.Facebook.DataTypes.SdkCallResults
{
	/// <summary>
	/// A Graph API answer, as the raw JSON the service returned.
	/// </summary>
	public class FacebookSdkApiCallResult
	{
		public FacebookSdkApiCallResult(string rawResult)
		{
			RawResult = rawResult;
		}

		public string RawResult { get; private set; }
	}
}
