/*
 * Turns messages from registered logging sources into ClientLogData and sends them as ErrorReport
 * messages through an SQS communicator. Each message must pass ShouldSendMessage, then goes
 * through the optional filter delegate and the length cap, before the creator builds the report
 * with the current player id. A single flag blocks sending while a report is in flight and while
 * the communicator handles a received message. Logs raised during those windows are dropped, not
 * queued.
 */
using System;
using System.Collections.Generic;
using MideRel.Configuration.BuiltIn;
using MideRel.Extensions;
using MideRel.InfraClient.Logging.Configuration;
using MideRel.InfraClient.Logging.Data;
using MideRel.InfraClient.Logging.Sources;
using MideRel.InfraClient.SQS;
using MideRel.Utils;
using UnityEngine;
namespace MideRel.InfraClient.Logging
{
	public class InfraLoggingService : IInfraLoggingService
	{
		private const string ERROR_REPORT_MESSAGE_TYPE = "ErrorReport";
		public event Action<ClientLogData> ClientLogSent;
		protected InfraLoggingConfiguration LoggingConfiguration;
		protected ISqsCommunicator Communicator;
		protected IClientLogDataCreator ClientLogCreator;
		/// <summary>
		/// Set during a send and between the communicator's HandlingReceivedMessage and
		/// HandledReceivedMessage events. While it is set, SendClientLog drops reports.
		/// </summary>
		private bool _stopSendingLogs;
		private string _playerId = string.Empty;
		protected readonly List<ILoggingSource> LoggingSources = new List<ILoggingSource>();
		private readonly Func<string, string> _filterMessageDelegate;
		public InfraLoggingService(InfraLoggingConfiguration loggingConfiguration, BuildConfiguration buildConfiguration, Func<string, string> filterMessageDelegate = null)
		{
			_filterMessageDelegate = filterMessageDelegate;
			// After initializing, the constructor registers a UnityApplicationLoggingSource on
			// every new instance.
			Initialize(loggingConfiguration, buildConfiguration);
			RegisterLogSource(new UnityApplicationLoggingSource());
		}
		public void Initialize(InfraLoggingConfiguration loggingConfiguration, BuildConfiguration buildConfiguration)
		{
			ArgumentValidator.AssertNotNull(loggingConfiguration, "loggingConfiguration");
			LoggingConfiguration = loggingConfiguration;
			SetupCommunicator();
			// buildConfiguration must be non-null, since its bundle version becomes each report's
			// app version.
			ClientLogCreator = new DefaultClientLogDataCreator(loggingConfiguration.GameId, buildConfiguration.BundleVersion);
		}
		private void SetupCommunicator()
		{
			// On re-initialization the old communicator's handlers are removed before it is
			// replaced, so it can no longer toggle the send flag.
			if (Communicator != null) {
				Communicator.HandlingReceivedMessage -= StopSendingLogs;
				Communicator.HandledReceivedMessage -= StartSendingLogs;
			}
			SqsCommunicator sqsCommunicator = new SqsCommunicator(LoggingConfiguration.Url);
			sqsCommunicator.SqsLogger.IsEnabled = false;
			Communicator = sqsCommunicator;
			Communicator.HandlingReceivedMessage += StopSendingLogs;
			Communicator.HandledReceivedMessage += StartSendingLogs;
		}
		public void RegisterLogSource(ILoggingSource source)
		{
			ArgumentValidator.AssertNotNull(source, "source");
			// A source that is already registered is ignored, so its event is never subscribed
			// twice.
			if (LoggingSources.Contains(source)) {
				return;
			}
			source.MessageLogged += OnSourceMessageLogged;
			LoggingSources.Add(source);
		}
		public void UnregisterLogSource(ILoggingSource source)
		{
			ArgumentValidator.AssertNotNull(source, "source");
			if (!LoggingSources.Contains(source)) {
				return;
			}
			source.MessageLogged -= OnSourceMessageLogged;
			// Unregistering also disposes the source.
			source.Dispose();
			LoggingSources.Remove(source);
		}
		public void UnregisterAllLogSources()
		{
			foreach (ILoggingSource source in LoggingSources) {
				source.MessageLogged -= OnSourceMessageLogged;
				source.Dispose();
			}
			LoggingSources.Clear();
		}
		public void SetPlayerId(string playerId)
		{
			// A null or empty id is ignored, and the previous one is kept.
			if (string.IsNullOrEmpty(playerId)) {
				return;
			}
			_playerId = playerId;
		}
		protected virtual void OnSourceMessageLogged(string condition, string stackTrace, LoggingLevelType logLevel)
		{
			if (!ShouldSendMessage(condition, stackTrace, logLevel)) {
				return;
			}
			if (_filterMessageDelegate != null) {
				// The filter runs after ShouldSendMessage, so ignored phrases are matched against
				// the unfiltered text.
				condition = _filterMessageDelegate(condition);
			}
			// Both texts are cut to MaxLogMessageLength characters. For example, with a limit of
			// 500, an 800-character message keeps its first 500.
			if (!string.IsNullOrEmpty(condition) && condition.Length > LoggingConfiguration.MaxLogMessageLength) {
				condition = condition.Substring(0, LoggingConfiguration.MaxLogMessageLength);
			}
			if (!string.IsNullOrEmpty(stackTrace) && stackTrace.Length > LoggingConfiguration.MaxLogMessageLength) {
				stackTrace = stackTrace.Substring(0, LoggingConfiguration.MaxLogMessageLength);
			}
			ClientLogData clientLog = ClientLogCreator.CreateLogData(condition, stackTrace, logLevel, _playerId);
			SendClientLog(clientLog);
		}
		protected virtual bool ShouldSendMessage(string condition, string stackTrace, LoggingLevelType logLevel)
		{
			if (string.IsNullOrEmpty(condition)) {
				return false;
			}
			// Levels compare by enum order, and anything below MinLoggingLevel is dropped.
			if (logLevel < LoggingConfiguration.MinLoggingLevel) {
				return false;
			}
			if (LoggingConfiguration.IgnoredPhrases != null) {
				// Only the message is lower-cased, so only ignored phrases written in lower case
				// can match.
				string lowerCaseCondition = condition.ToLower();
				foreach (string ignoredPhrase in LoggingConfiguration.IgnoredPhrases) {
					if (lowerCaseCondition.Contains(ignoredPhrase)) {
						return false;
					}
				}
			}
			return true;
		}
		protected virtual void SendClientLog(ClientLogData logData)
		{
			if (logData == null) {
				return;
			}
			if (_stopSendingLogs) {
				return;
			}
			// With the flag set before sending, any log raised during SendMessage comes back here
			// and is dropped. The finally clears the flag even if sending throws, and
			// ClientLogSent is raised only after SendMessage returns.
			StopSendingLogs();
			try {
				Communicator.SendMessage(string.Empty, logData, ERROR_REPORT_MESSAGE_TYPE, null);
				ClientLogSent.SafeInvoke(logData);
			} finally {
				StartSendingLogs();
			}
		}
		private void StopSendingLogs()
		{
			_stopSendingLogs = true;
		}
		private void StartSendingLogs()
		{
			_stopSendingLogs = false;
		}
	}
}
