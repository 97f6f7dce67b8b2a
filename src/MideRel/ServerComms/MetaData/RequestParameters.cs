namespace MideRel.ServerComms.MetaData
{
	/// <summary>
	/// Timeout of each attempt in seconds, and the total number of attempts of a request.
	/// </summary>
	public class RequestParameters
	{
		public const int DEFAULT_TIMEOUT_SECS = 20;
		public const int DEFAULT_MAX_RETRIES = 3;

		public static RequestParameters DefaultParameters
		{
			get { return new RequestParameters(DEFAULT_TIMEOUT_SECS, DEFAULT_MAX_RETRIES); }
		}

		public RequestParameters(int timeoutSecs, int maxRetries)
		{
			TimeoutSecs = timeoutSecs > 0 ? timeoutSecs : DEFAULT_TIMEOUT_SECS;
			MaxRetries = maxRetries > 0 ? maxRetries : 1;
		}

		public int TimeoutSecs { get; private set; }
		public int MaxRetries { get; private set; }
	}
}
