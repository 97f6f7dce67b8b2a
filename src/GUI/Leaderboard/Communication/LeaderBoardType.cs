/*
 * Kinds of leaderboard: global, regional, friends and tournament.
 */
namespace BoardKings.GUI.Leaderboard.Communication {
  public enum LeaderBoardType {
    Global,
    Regional,
    Friends,
    Tournament,
  }
}
