/*
 * Base of leaderboard responses; records which board type is answered.
 */
using BoardKings.GUI.Leaderboard.Communication;

namespace BoardKings.Game.Communication.Leaderboards
{
	public class BaseServerResponseLeaderboard : BaseServerResponse
	{
		public LeaderBoardType LeaderboardType { get; set; }
	}
}
