/*
 * Unknown is 100, so the zero default is Ios.
 */
namespace BoardKings.Game.Communication {
  public enum PlatformType {
    Unknown  = 100,
    Ios      = 0,
    Android  = 1,
    Facebook = 2,
  }
}
