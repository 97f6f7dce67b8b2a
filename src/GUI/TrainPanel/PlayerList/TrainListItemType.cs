/*
 * Train list row kinds: invite, Facebook or player.
 */
namespace BoardKings.GUI.TrainPanel.PlayerList {
  public enum TrainListItemType {
    Invite,
    Facebook,
    Player,
  }
}
