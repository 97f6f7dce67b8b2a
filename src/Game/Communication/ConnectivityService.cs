/*
 * Handles lost connectivity. The first ShowNoConnection call raises a critical no-connection popup
 * and starts checking reachability every second. Later calls made while waiting only queue their
 * callbacks and may add a relogin request. Once reachability returns, the retry count goes back to
 * zero, the queued callbacks run once in the order they were added, and a reconnect is dispatched
 * if any caller asked for one. Successful responses are announced through RequestSucceededSignal.
 */
using System;
using System.Collections.Generic;
using BoardKings.Game.Signals;
using BoardKings.GUI.Popup;
using BoardKings.GUI.Popup.Signals;
using BoardKings.Utils.DelayDispatch;
using strange.extensions.signal.impl;
using UnityEngine;

namespace BoardKings.Game.Communication {
  /// <summary>
  /// Reads the device's reachability; while offline it shows the no-connection popup once and checks again every
  /// second, then runs the waiting callbacks (and reconnects when asked to) as soon as the network is back.
  /// </summary>
  public class ConnectivityService : IConnectivityService {
    private const float RECHECK_INTERVAL_SECONDS = 1f;

    [Inject]
    public ShowPopupSignal ShowPopupSignal { get; private set; }

    [Inject]
    public ReconnectSignal ReconnectSignal { get; private set; }

    [Inject]
    public IDelayedDispatcher DelayedDispatcher { get; private set; }

    private readonly Signal _requestSucceededSignal = new Signal();
    private readonly List<Action> _pendingCallbacks = new List<Action>();
    private bool _isWaitingForConnection;
    private bool _reloginWhenConnected;

    public int ConnectionRetryTimeout {
      get { return PopupNoConnectionMediator.RETRY_CONNECTION_TIMEOUT; }
    }

    public int ConnectionRetryCount { get; set; }

    public bool IsInternetReachable {
      get { return Application.internetReachability != NetworkReachability.NotReachable; }
    }

    public Signal RequestSucceededSignal {
      get { return _requestSucceededSignal; }
    }

    public void ShowNoConnection(bool relogin = false, Action callback = null) {
      if (callback != null) {
        _pendingCallbacks.Add(callback);
      }
      // OR-ed so that one relogin request among several calls is kept until the connection
      // returns.
      _reloginWhenConnected |= relogin;
      if (_isWaitingForConnection) {
        return;
      }
      _isWaitingForConnection = true;
      ShowPopupSignal.Dispatch(new ShowPopupData(PopupType.NoConnection, null, PopupPriorityType.Critical));
      DelayedDispatcher.Dispatch(CheckConnection, RECHECK_INTERVAL_SECONDS);
    }

    public void SuccessfulConnectionResponse() {
      _requestSucceededSignal.Dispatch();
    }

    private void CheckConnection() {
      if (!IsInternetReachable) {
        // Reschedules itself, so the check repeats every second for as long as the device reports
        // no reachability.
        DelayedDispatcher.Dispatch(CheckConnection, RECHECK_INTERVAL_SECONDS);
        return;
      }
      _isWaitingForConnection = false;
      ConnectionRetryCount = 0;
      // Copied and cleared before the callbacks run, so a callback that calls ShowNoConnection
      // again starts a fresh wait with its own list instead of changing the list being looped
      // over.
      var callbacks = _pendingCallbacks.ToArray();
      _pendingCallbacks.Clear();
      foreach (var callback in callbacks) {
        callback();
      }
      if (_reloginWhenConnected) {
        _reloginWhenConnected = false;
        ReconnectSignal.Dispatch();
      }
    }
  }
}
