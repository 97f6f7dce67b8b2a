/*
 * Log runs the filter, builds the text once, and passes the same string first to the ReceivedLog
 * subscribers and then to the subclass's OnLogged. Subclasses choose where the text goes and may
 * override FormatMessage. New loggers start enabled with MinLogLevel Trace, so every level passes
 * until a setting changes.
 */
using System;
using UnityEngine;

namespace MideRel.Logs
{
	/// <summary>
	/// Filters by IsEnabled and MinLogLevel, formats the message with its parameters and a
	/// "[Prefix (time) - frame]" header, raises ReceivedLog and hands the text to OnLogged.
	/// </summary>
	public abstract class BasicLogger : IJellyLogger
	{
		public event Action<LogLevelType, string> ReceivedLog;

		public string LogPrefix { get; set; }
		public bool IsEnabled { get; set; }
		public LogLevelType MinLogLevel { get; set; }

		protected BasicLogger(string logPrefix = null)
		{
			LogPrefix = logPrefix;
			IsEnabled = true;
			MinLogLevel = LogLevelType.Trace;
		}

		public void Log(string message, LogLevelType logLevel = LogLevelType.Log, params object[] parameters)
		{
			// Levels are compared by their enum numbers: with MinLogLevel Warn (2), Log (1) is
			// dropped and Error (3) passes.
			if (!IsEnabled || logLevel < MinLogLevel)
			{
				return;
			}

			string formattedMessage = FormatMessage(message, logLevel, parameters);
			var receivedLog = ReceivedLog;
			if (receivedLog != null)
			{
				receivedLog(logLevel, formattedMessage);
			}
			OnLogged(logLevel, formattedMessage);
		}

		protected virtual string FormatMessage(string message, LogLevelType logLevel, object[] parameters)
		{
			string text = message ?? string.Empty;
			if (parameters != null && parameters.Length > 0)
			{
				try
				{
					text = string.Format(text, parameters);
				}
				catch (FormatException)
				{
					// A format string that does not match its parameters, such as "{1}" with one
					// parameter, falls back to the raw text followed by the parameters joined with
					// commas, with null shown as "null".
					text = text + " " + string.Join(", ", Array.ConvertAll(parameters, p => p == null ? "null" : p.ToString()));
				}
			}

			// Without a prefix, the level name stands in, giving text such as "[Warn (HH:mm:ss) -
			// frame] message" with local time and the engine frame count.
			string prefix = string.IsNullOrEmpty(LogPrefix) ? logLevel.ToString() : LogPrefix;
			return string.Format("[{0} ({1:HH:mm:ss}) - {2}] {3}", prefix, DateTime.Now, Time.frameCount, text);
		}

		protected abstract void OnLogged(LogLevelType logLevel, string formattedMessage);
	}
}
