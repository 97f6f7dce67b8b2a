/*
 * Overlay appearance choices; None is the zero default.
 */
namespace BoardKings.GUI.Overlay {
  public enum OverlayType {
    None,
    Transparent,
    Opaque,
    Invisible,
  }
}
