namespace MideRel.Facebook.DataTypes.SdkCallResults
{
	/// <summary>
	/// Answer of a share dialog, as the raw JSON the service returned.
	/// </summary>
	public class FacebookSdkShareCallResult
	{
		public FacebookSdkShareCallResult(string rawResult)
		{
			RawResult = rawResult;
		}

		public string RawResult { get; private set; }
	}
}
