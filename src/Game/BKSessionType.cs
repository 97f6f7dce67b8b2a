/*
 * Session kinds: Facebook, device, or manual login selection.
 */
namespace BoardKings.Game {
  public enum BKSessionType {
    Facebook,
    Device,
    ManualLoginSelection,
  }
}
