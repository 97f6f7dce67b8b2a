/*
 * Checks a typed server Response for an endpoint and returns a bool. By default it applies All
 * validation and FullStateOrReconnect recovery, and T must derive from BaseServerResponse.
 */
using BoardKings.GUI.Popup;
using MideRel.ServerComms.GameServerComms;

namespace BoardKings.Game.Communication {
  public interface IResponseHandlingService {
    bool ValidateResponse<T>(Response<T> response, string endpoint,
                             ResponseValidationType validateServerResponse = ResponseValidationType.All,
                             FailedResponseRecoveryType recoveryType = FailedResponseRecoveryType.FullStateOrReconnect)
        where T : BaseServerResponse;
  }
}
