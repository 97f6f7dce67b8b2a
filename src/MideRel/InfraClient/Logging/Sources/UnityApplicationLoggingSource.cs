/*
 * Subscribes to Application.logMessageReceived in the constructor and stays subscribed until
 * Dispose. Each console message is raised again as MessageLogged, with its LogType mapped to a
 * LoggingLevelType.
 */
using System;
using UnityEngine;

namespace MideRel.InfraClient.Logging.Sources
{
	/// <summary>
	/// Forwards what the engine console receives, at the matching remote level.
	/// </summary>
	public class UnityApplicationLoggingSource : ILoggingSource
	{
		public event Action<string, string, LoggingLevelType> MessageLogged;

		public UnityApplicationLoggingSource()
		{
			// Each instance starts receiving console messages as soon as it is created, so each
			// one must be disposed to unsubscribe.
			Application.logMessageReceived += OnLogMessageReceived;
		}

		private void OnLogMessageReceived(string condition, string stackTrace, LogType type)
		{
			// Copying the event first keeps the null check and the call on the same delegate.
			var messageLogged = MessageLogged;
			if (messageLogged != null)
			{
				messageLogged(condition, stackTrace, ToLoggingLevel(type));
			}
		}

		private static LoggingLevelType ToLoggingLevel(LogType type)
		{
			switch (type)
			{
				case LogType.Exception:
					return LoggingLevelType.Fatal;
				case LogType.Error:
				case LogType.Assert:
					return LoggingLevelType.Error;
				case LogType.Warning:
					return LoggingLevelType.Warn;
				default:
					// Log, and any LogType not listed above, maps to Debug.
					return LoggingLevelType.Debug;
			}
		}

		public void Dispose()
		{
			Application.logMessageReceived -= OnLogMessageReceived;
			// Clearing the event also drops every subscriber, so a disposed source raises nothing
			// even if the engine still calls it.
			MessageLogged = null;
		}
	}
}
