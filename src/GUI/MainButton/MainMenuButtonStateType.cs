/*
 * Main menu button states; MainMenu is the zero default.
 */
namespace BoardKings.GUI.MainButton {
  public enum MainMenuButtonStateType {
    MainMenu,
    Close,
    Back,
    LiveNews,
  }
}
