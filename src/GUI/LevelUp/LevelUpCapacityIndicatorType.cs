/*
 * How a level-up shows capacity; None (0) is the default.
 */
namespace BoardKings.GUI.LevelUp {
  public enum LevelUpCapacityIndicatorType {
    None        = 0,
    ProgressBar = 1,
    Count       = 2,
  }
}
