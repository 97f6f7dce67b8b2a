namespace MideRel.Appsflyer
{
	/// <summary>
	/// Attribution of the install as the service reported it (raw JSON), or the error it gave.
	/// </summary>
	public class AppsflyerConversionData
	{
		public AppsflyerConversionData(string rawConversionData, string error = null)
		{
			RawConversionData = rawConversionData;
			Error = error;
		}

		public string RawConversionData { get; private set; }
		public string Error { get; private set; }

		public bool IsError
		{
			get { return !string.IsNullOrEmpty(Error); }
		}

		public override string ToString()
		{
			return IsError ? "error: " + Error : RawConversionData;
		}
	}
}
