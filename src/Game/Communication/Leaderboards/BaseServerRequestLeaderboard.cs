using BoardKings.GUI.Leaderboard.Communication;

namespace BoardKings.Game.Communication.Leaderboards
{
	/// <summary>
	/// Every leaderboard request goes to one endpoint; the type tells which board is asked for.
	/// </summary>
	public class BaseServerRequestLeaderboard : BaseServerRequest
	{
		public LeaderBoardType LeaderboardType { get; set; }
	}
}
