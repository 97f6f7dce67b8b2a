/*
 * Side panel contents; None is last (6), while MainMenu is 0.
 */
namespace BoardKings.GUI.SidePanel {
  public enum SidePanelContentType {
    MainMenu,
    Settings,
    Invite,
    ManageFriends,
    News,
    Leaderboard,
    None,
  }
}
