/*
 * Leaderboard response carrying the list of players on the requested board.
 */
using System.Collections.Generic;
using BoardKings.Player;

namespace BoardKings.Game.Communication.Leaderboards
{
	public class ServerResponseLeaderboard : BaseServerResponseLeaderboard
	{
		public List<BasePlayer> Leaderboard { get; set; }
	}
}
