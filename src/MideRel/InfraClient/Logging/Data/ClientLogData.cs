/*
 * One log report as handed to the communicator. The constructor fills the identifying fields plus
 * the running platform and operating system, and leaves app version, player, level and extra data
 * for the creator to set.
 */
using UnityEngine;
namespace MideRel.InfraClient.Logging.Data
{
	public class ClientLogData
	{
		public string GameId;
		public string AppVersion;
		public string ErrorHint;
		public string ErrorName;
		public string Platform;
		public string PlatformVersion;
		public string RawData;
		public object ExtraData;
		public string PlayerId;
		public string LogLevel;
		public ClientLogData(string gameId, string errorHint, string errorName, string rawData)
		{
			GameId = gameId;
			ErrorHint = errorHint;
			ErrorName = errorName;
			RawData = rawData;
			Platform = Application.platform.ToString();
			PlatformVersion = SystemInfo.operatingSystem;
		}
	}
}
