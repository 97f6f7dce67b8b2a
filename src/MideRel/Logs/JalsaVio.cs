namespace MideRel.Logs
{
	/// <summary>
	/// Static entry point for logging; messages go to InternalLogger, a console logger until the
	/// game's logging service replaces it.
	/// </summary>
	public static class JalsaVio
	{
		private static IJellyLogger _internalLogger = new UnityLogger();

		public static IJellyLogger InternalLogger
		{
			get { return _internalLogger; }
			set { _internalLogger = value ?? new UnityLogger(); }
		}

		public static void Log(string message, LogLevelType logLevel = LogLevelType.Log, params object[] parameters)
		{
			_internalLogger.Log(message, logLevel, parameters);
		}
	}
}
