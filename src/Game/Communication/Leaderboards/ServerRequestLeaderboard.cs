/*
 * Plain leaderboard request that adds nothing to its base type.
 */
namespace BoardKings.Game.Communication.Leaderboards
{
	public class ServerRequestLeaderboard : BaseServerRequestLeaderboard
	{
	}
}
