/*
 * Popup priorities; Critical is the zero default and Regular is 1.
 */
namespace BoardKings.GUI.Popup {
  public enum PopupPriorityType {
    Critical,
    Regular,
  }
}
