namespace MideRel.Facebook.DataTypes.SdkCallResults
{
	/// <summary>
	/// Answer of a canvas payment, as the raw JSON the service returned.
	/// </summary>
	public class FacebookSdkPayApiCallResult
	{
		public FacebookSdkPayApiCallResult(string rawResult)
		{
			RawResult = rawResult;
		}

		public string RawResult { get; private set; }
	}
}
