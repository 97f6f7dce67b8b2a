/*
 * Recovery choices for a failed response; ValidateResponse defaults to FullStateOrReconnect.
 */
namespace BoardKings.Game.Communication {
  public enum FailedResponseRecoveryType {
    None,
    FullStateOrReconnect,
    Reconnect,
  }
}
