using System;

namespace MideRel.InfraClient.Logging.Sources
{
	/// <summary>
	/// Raises MessageLogged(message, stackTrace, level) for each message meant for the remote log.
	/// </summary>
	public interface ILoggingSource : IDisposable
	{
		event Action<string, string, LoggingLevelType> MessageLogged;
	}
}
