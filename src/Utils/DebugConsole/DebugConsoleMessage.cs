/*
 * An immutable record of one captured log entry: its running number, text (possibly truncated),
 * stack trace and Unity log type.
 */
using UnityEngine;

namespace BoardKings.Utils.DebugConsole
{
	public class DebugConsoleMessage
	{
		public readonly int MessageNumber;
		public readonly string Text;
		public readonly string StackTrace;
		public readonly LogType UnityLogType;

		public DebugConsoleMessage(int messageNumber, string text, string stackTrace, LogType unityLogType)
		{
			MessageNumber = messageNumber;
			Text = text;
			StackTrace = stackTrace;
			UnityLogType = unityLogType;
		}
	}
}
