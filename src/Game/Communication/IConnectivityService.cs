/*
 * Exposes the connection retry timeout and count and internet reachability. It shows the
 * no-connection prompt with optional relogin and callback, and exposes RequestSucceededSignal and
 * SuccessfulConnectionResponse.
 */
using System;
using MideRel;
using strange.extensions.promise.api;
using strange.extensions.signal.impl;

namespace BoardKings.Game.Communication {
  public interface IConnectivityService {
    int ConnectionRetryTimeout { get; }
    int ConnectionRetryCount { get; set; }
    bool IsInternetReachable { get; }
    void ShowNoConnection(bool relogin = false, Action callback = null);
    void SuccessfulConnectionResponse();

    Signal RequestSucceededSignal { get; }
  }
}
