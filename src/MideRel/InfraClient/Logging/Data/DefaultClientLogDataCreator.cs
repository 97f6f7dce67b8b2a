/*
 * Builds ClientLogData from a logged message. Game id and app version are fixed at construction,
 * the first stack-trace line becomes the error hint, and device details are attached when they can
 * be read.
 */
using System;
using MideRel.Utils;
using UnityEngine;
namespace MideRel.InfraClient.Logging.Data
{
	public class DefaultClientLogDataCreator : IClientLogDataCreator
	{
		private readonly string _gameId = string.Empty;
		private readonly string _appVersion = string.Empty;
		public DefaultClientLogDataCreator(string gameId, string appVersion)
		{
			// A game id is required. A null or empty app version stays an empty string.
			ArgumentValidator.AssertNotNullOrEmpty(gameId, "gameId");
			_gameId = gameId;
			if (!string.IsNullOrEmpty(appVersion)) {
				_appVersion = appVersion;
			}
		}
		public ClientLogData CreateLogData(string condition, string stackTrace, LoggingLevelType logLevel, string playerId)
		{
			string errorHint = GetErrorHint(stackTrace);
			ClientLogData logData = new ClientLogData(_gameId, errorHint, condition, stackTrace) {
				AppVersion = _appVersion,
				PlayerId = playerId,
				LogLevel = logLevel.ToString().ToUpper()
			};
			// If reading device details throws, the log is still returned with ExtraData left
			// null.
			try {
				logData.ExtraData = new DefaultExtraClientLogData();
			} catch {
			}
			return logData;
		}
		private static string GetErrorHint(string stackTrace)
		{
			string errorHint = string.Empty;
			if (!string.IsNullOrEmpty(stackTrace)) {
				// Splits on each newline character and keeps the first piece trimmed. For example,
				// "  at Foo()\nat Bar()" gives "at Foo()", while a trace that starts with a
				// newline gives an empty hint.
				string[] strings = stackTrace.Split(Environment.NewLine.ToCharArray());
				if (strings.Length > 0) {
					errorHint = strings[0].Trim();
				}
			}
			return errorHint;
		}
	}
}
