/*
 * Row kinds a leaderboard list can show: a player or an invite.
 */
namespace BoardKings.GUI.Leaderboard.PlayerList {
  public enum LeaderboardListItemType {
    Player,
    Invite,
  }
}
