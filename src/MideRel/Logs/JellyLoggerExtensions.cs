namespace MideRel.Logs
{
	public static class JellyLoggerExtensions
	{
		/// <summary>
		/// Logs through the logger when there is one; a null logger drops the message.
		/// </summary>
		public static void SafeLog(this IJellyLogger logger, string message, LogLevelType logLevel = LogLevelType.Log, params object[] parameters)
		{
			if (logger != null)
			{
				logger.Log(message, logLevel, parameters);
			}
		}
	}
}
