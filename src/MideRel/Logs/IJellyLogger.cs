/*
 * Declares a filtering logger. BasicLogger drops messages while it is disabled or below
 * MinLogLevel, and raises ReceivedLog with each formatted message that passes.
 */
using System;

namespace MideRel.Logs
{
	public interface IJellyLogger
	{
		event Action<LogLevelType, string> ReceivedLog;

		string LogPrefix { get; set; }
		bool IsEnabled { get; set; }
		LogLevelType MinLogLevel { get; set; }

		void Log(string message, LogLevelType logLevel = LogLevelType.Log, params object[] parameters);
	}
}
