using UnityEngine;

namespace MideRel.Logs
{
	/// <summary>
	/// Writes every message to the engine console at the matching level.
	/// </summary>
	public class UnityLogger : BasicLogger
	{
		public UnityLogger(string logPrefix = null) : base(logPrefix)
		{
		}

		protected override void OnLogged(LogLevelType logLevel, string formattedMessage)
		{
			switch (logLevel)
			{
				case LogLevelType.Warn:
					Debug.LogWarning(formattedMessage);
					break;
				case LogLevelType.Error:
				case LogLevelType.Exception:
					Debug.LogError(formattedMessage);
					break;
				default:
					Debug.Log(formattedMessage);
					break;
			}
		}
	}
}
