/*
 * Marked Serializable; Critical is the zero default and None is last.
 */
namespace BoardKings.Game.FeatureFlags {
  [System.Serializable]
  public enum FacebookUserFriendsPermissionState {
    Critical,
    Optional,
    None
  }
}
