/*
 * Declares the remote logging service. It takes logging and build configuration, collects messages
 * from registered ILoggingSource objects, holds a player id, and raises ClientLogSent with each
 * ClientLogData it sends.
 */
using System;
using MideRel.Configuration.BuiltIn;
using MideRel.InfraClient.Logging.Configuration;
using MideRel.InfraClient.Logging.Data;
using MideRel.InfraClient.Logging.Sources;

namespace MideRel.InfraClient.Logging
{
	public interface IInfraLoggingService
	{
		event Action<ClientLogData> ClientLogSent;

		void Initialize(InfraLoggingConfiguration loggingConfiguration, BuildConfiguration buildConfiguration);
		void RegisterLogSource(ILoggingSource source);
		void UnregisterLogSource(ILoggingSource source);
		void UnregisterAllLogSources();
		void SetPlayerId(string playerId);
	}
}
