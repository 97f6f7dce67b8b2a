namespace MideRel.InfraClient.Logging
{
	/// <summary>
	/// Severity of a remote log, lowest first; None as a minimum sends nothing.
	/// </summary>
	public enum LoggingLevelType
	{
		Debug = 0,
		Warn = 1,
		Error = 2,
		Fatal = 3,
		None = 4
	}
}
