/*
 * Builds a ClientLogData from a log message, stack trace, level and player id.
 */
namespace MideRel.InfraClient.Logging.Data
{
	public interface IClientLogDataCreator
	{
		ClientLogData CreateLogData(string condition, string stackTrace, LoggingLevelType logLevel, string playerId);
	}
}
