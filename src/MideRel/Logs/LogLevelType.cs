namespace MideRel.Logs
{
	/// <summary>
	/// Ordered by severity; a logger lets through messages at or above its MinLogLevel.
	/// </summary>
	public enum LogLevelType
	{
		Trace = 0,
		Log = 1,
		Warn = 2,
		Error = 3,
		Exception = 4
	}
}
