/*
 * One list row, holding either a player's data or an invite entry, as chosen by ItemType.
 */
namespace BoardKings.GUI.Leaderboard.PlayerList
{
	public class LeaderboardListItemWrapper
	{
		public Player.BasePlayer PlayerData;
		public LeaderboardListItemType ItemType;
	}
}
