/*
 * Combines a logging source and logger with disposal, and hands out or removes sub-loggers by
 * string prefix.
 */
using System;
using MideRel.InfraClient.Logging.Sources;
using MideRel.Logs;
using MideRel;

namespace BoardKings.Logs
{
	public interface IBKLoggingService : IDisposable, 
		ILoggingSource, IJellyLogger
	{
		IJellyLogger GetLogger(string prefix);

		Func<string, string> MessageFilteringFunction { get; }

		void RemoveLogger( string prefix );
	}
}
