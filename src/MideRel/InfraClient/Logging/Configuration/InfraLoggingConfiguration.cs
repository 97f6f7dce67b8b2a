/*
 * Settings for remote logging: the endpoint, the game id, the minimum level sent, a length cap,
 * and phrases whose messages are skipped.
 */
using MideRel.Configuration.Interfaces;
namespace MideRel.InfraClient.Logging.Configuration
{
	public class InfraLoggingConfiguration : IConfigurable
	{
		public InfraLoggingConfiguration()
		{
		}
		public string Url { get; set; }
		public string GameId { get; set; }
		public LoggingLevelType MinLoggingLevel { get; set; }
		public int MaxLogMessageLength { get; set; }
		public string[] IgnoredPhrases { get; set; }
	}
}
