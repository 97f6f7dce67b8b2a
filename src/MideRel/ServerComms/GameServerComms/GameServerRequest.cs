/*
 * Drives one HTTP request through sending, polling, timeout and retry. StartRequest opens a new
 * bus with the stored URL, body and headers, sets a deadline of unscaled time plus TimeoutSecs,
 * and raises OnSendRequest; the owner then polls IsDone. A finished transfer with no error becomes
 * an Ok response. An error or a passed deadline becomes a Fail or Timeout response and, while
 * attempts remain, the bus is disposed and the request starts again. GetResponse returns the
 * latest response snapshot, which starts as Pending.
 */
using System;
using System.Collections.Generic;
using MideRel.Extensions;
using MideRel.Logs;
using MideRel.ServerComms.EventArguments;
using MideRel.ServerComms.Interfaces;
using MideRel.ServerComms.MetaData;
using UnityEngine;
using Object = System.Object;

namespace MideRel.ServerComms.GameServerComms
{
    public class GameServerRequest : IJellyLoggable, IServerRequest, IServerRequestCallbacks
    {
        public IJellyLogger InternalLogger { get; set; }

        public event Action<ServerRequestEventArgs> OnSendRequest;
        public event Action<ServerResponse> OnReceivedResponse;  
        public event Action<ServerResponse> OnRetry;
        public event Action<ServerResponse> OnError;
        public event Action<ServerResponse> OnTimeoutEvent;
        public int RequestId { get; private set; }

        private const string SENDING_REQUEST_MESSAGE_FORMAT = "Sending remote request to: {0}, try number {1}";
        private const string TIMEOUT_ERROR_MESSAGE_FORMAT = "Request timed out after {0} seconds.";

        private readonly string _url;
        private readonly Dictionary<string, string> _headers;
        private readonly byte[] _serializedRequest;
        private readonly RequestParameters _parameters;

        private IRequestResponseBus _requestResponseBus;
        private ServerResponse _serverResponse;
        private int _currentTry;
        private float _timeoutTimeSecs;

        public GameServerRequest(string url, Dictionary<string, string> headers, byte[] serializedRequest, RequestParameters parameters)
        {
            this._url = url;
            this._headers = headers;
            this._serializedRequest = serializedRequest;
            // Null parameters fall back to the defaults, so timeout and retry values are always
            // available.
            this._parameters = parameters ?? RequestParameters.DefaultParameters;
            // Unity's int Range excludes the upper bound; ids are random and not checked for
            // uniqueness.
            this.RequestId = UnityEngine.Random.Range(int.MinValue, int.MaxValue);
            this._serverResponse = new ServerResponse(this.RequestId, ResponseStatusType.Pending, string.Empty, string.Empty);
        }

        public void StartRequest()
        {
            // Unscaled time keeps pauses and timeScale changes from stretching the timeout; for
            // example, unscaledTime 10 with TimeoutSecs 30 gives a deadline of 40.
            this._timeoutTimeSecs = Time.unscaledTime + this._parameters.TimeoutSecs;
            // _currentTry is zero-based, so the first send logs try number 0.
            this.InternalLogger.SafeLog(string.Format(SENDING_REQUEST_MESSAGE_FORMAT, this._url, this._currentTry));

            this._requestResponseBus = this.CreateRequestBus(this._url, this._serializedRequest, this._headers);
            this.OnSendRequest.SafeInvoke(new ServerRequestEventArgs(this.RequestId, this._url, this._serializedRequest, this._headers));
        }

        protected virtual IRequestResponseBus CreateRequestBus(string url, byte[] serializedRequest, Dictionary<string, string> headers)
        {
            return new RequestResponseBusWww(this._url, this._serializedRequest, this._headers);
        }

        /// <summary>
        /// Requires StartRequest to have run, because it reads the bus created there. It returns
        /// false while the transfer is in flight or right after a retry was started, and true once
        /// the request is finished for good.
        /// </summary>
        public bool IsDone()
        {
            var isDone = true;
            if (this._requestResponseBus.IsDone)
            {
                isDone = this.CheckResponseState();
            }
            else
            {
                isDone = this.CheckTimeoutAndRetry();
            }     

            return isDone;
        }

        private bool CheckResponseState()
        {
            var done = true;
            // An empty error string means success, and the bus text becomes the response body.
            if (this._requestResponseBus.Error.IsNullOrEmpty())
            {
                this.OnResponseOk();
            }
            else
            {
                done = this.OnResponseError();
            }

            return done;
        }

        private void OnResponseOk()
        {
            this.UpdatePendingServerResponse(ResponseStatusType.Ok, this._requestResponseBus.Text, string.Empty);
            this.OnReceivedResponse.SafeInvoke(this._serverResponse);
        }

        /// <summary>
        /// OnError fires for every failed attempt, including attempts that are then retried.
        /// </summary>
        private bool OnResponseError()
        {
            var error = this._requestResponseBus.Error;
            this.UpdatePendingServerResponse(ResponseStatusType.Fail, string.Empty, error);
            this.OnError.SafeInvoke(this._serverResponse);

            var done = this.TryRequestRetry();
            return done;
        }

        private bool TryRequestRetry()
        {
            var done = true;
            if (this.CanRetry())
            {
                this.Retry();
                done = false;
            }

            return done;
        }

        private bool CanRetry()
        {
            // MaxRetries counts total attempts: with 3, tries 0, 1 and 2 run, and after try 2
            // fails, 2 < 2 is false. With 0 or 1 there is no retry.
            return this._currentTry < this._parameters.MaxRetries - 1;
        }

        private void Retry()
        {
            // The count increases before GetResponse, but the snapshot was built earlier, so
            // OnRetry reports the failed attempt's count.
            this._currentTry++;
            var serverResponse = this.GetResponse();
            this.OnRetry.SafeInvoke(serverResponse);
            this.InternalLogger.SafeLog($"Retrying {serverResponse}");
            // The old transfer is disposed before StartRequest replaces the bus with a new one.
            this._requestResponseBus.Dispose();
            this.StartRequest();
        }

        private bool CheckTimeoutAndRetry()
        {
            var done = false;
            if (this.IsTimedOut())
            {
                done = this.OnTimeout();
            }

            return done;
        }

        private bool IsTimedOut()
        {
            // Checked only while the bus is unfinished, so a transfer found complete counts as
            // done even if the deadline has passed.
            return Time.unscaledTime >= this._timeoutTimeSecs;
        }

        private bool OnTimeout()
        {
            var errorMessage = string.Format(TIMEOUT_ERROR_MESSAGE_FORMAT, this._parameters.TimeoutSecs);
            this.UpdatePendingServerResponse(ResponseStatusType.Timeout, string.Empty, errorMessage);
            // SequentialRequestsMarshal does not subscribe to this event, so a timeout reaches its
            // listeners only through OnRetry or the final response.
            this.OnTimeoutEvent.SafeInvoke(this._serverResponse);

            var done = this.TryRequestRetry();
            return done;
        }

        public ServerResponse GetResponse()
        {
            return this._serverResponse;
        }

        private void UpdatePendingServerResponse(ResponseStatusType responseStatus, string responseData, string errorMessage)
        {
            // Each update makes a new snapshot, so ServerResponse objects already handed to
            // listeners are not changed.
            this._serverResponse = new ServerResponse(this.RequestId, responseStatus, responseData, errorMessage, this._currentTry);
        }
    }
}
