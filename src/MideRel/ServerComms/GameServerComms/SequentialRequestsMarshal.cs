/*
 * Runs queued server requests one at a time on the frame loop. SendRequest queues a request with
 * its callback. OnUpdate, hooked to a helper object's per-frame event, starts the next queued
 * request when none is active, then polls the active one's IsDone. FinalizeRequest hands each
 * finished request to its callback. Events of the active request are forwarded through this
 * object's own events. Reset only unhooks the frame and destroy handlers, so queued work then
 * stops advancing.
 */
using System;
using System.Collections.Generic;
using MideRel.Extensions;
using MideRel.Logs;
using MideRel.ServerComms.EventArguments;
using MideRel.ServerComms.Interfaces;
using MideRel.Utils;

namespace MideRel.ServerComms.GameServerComms
{
    public class SequentialRequestsMarshal : IJellyLoggable, IRequestsMarshal, IServerRequestCallbacks
    {
        public IJellyLogger InternalLogger { get; set; }

        public event Action<ServerRequestEventArgs> OnSendRequest;
        public event Action<ServerResponse> OnReceivedResponse;
        public event Action<ServerResponse> OnRetry;
        public event Action<ServerResponse> OnError;

        private const string CALLBACK_ERROR_FORMAT = "Failed while calling callback: {0}";

        private readonly Queue<IServerRequest> _gameServerRequests = new Queue<IServerRequest>();
        /// <summary>
        /// Keyed by request instance. The dictionary also acts as the duplicate guard for requests
        /// still queued or in flight.
        /// </summary>
        private readonly IDictionary<IServerRequest, Action<IServerRequest>> _callbacksByRequest = new Dictionary<IServerRequest, Action<IServerRequest>>();
        
        private IServerRequest _pendingRequest;
        
        public SequentialRequestsMarshal()
        {
            JellyMonoHelper.HelperGameObject.OnUpdateFrame += this.OnUpdate;
            JellyMonoHelper.HelperGameObject.Destroyed += this.Reset;
        }

        public void SendRequest(IServerRequest gameServerRequest, Action<IServerRequest> callback)
        {
            gameServerRequest.AssertNotNull("gameServerRequest");
            callback.AssertNotNull("callback");

            // Resubmitting a request that is still tracked is ignored, and its second callback is
            // dropped.
            if (!this._callbacksByRequest.ContainsKey(gameServerRequest))
            {
                this._gameServerRequests.Enqueue(gameServerRequest);
                this._callbacksByRequest.Add(gameServerRequest, callback);
            }
        }

        public void Reset()
        {
            JellyMonoHelper.HelperGameObject.OnUpdateFrame -= this.OnUpdate;
            JellyMonoHelper.HelperGameObject.Destroyed -= this.Reset;
        }

        protected void OnUpdate()
        {
            if (this.IsThereNoPendingRequests())
            {
                return;
            }
            
            if (this._pendingRequest == null)
            {
                // A request is dequeued, started and polled in the same frame.
                this._pendingRequest = this.StartNextRequest();
            }
            
            // Retries happen inside IsDone, so a retried request stays the active one until it
            // finishes for good.
            if (this._pendingRequest.IsDone())
            {
                this.FinalizeRequest();
            }
        }

        private IServerRequest StartNextRequest()
        {
            var pendingRequest = this._gameServerRequests.Dequeue();
            pendingRequest.OnSendRequest += this.PendingRequestOnSendRequest;
            pendingRequest.OnReceivedResponse += this.PendingRequestOnReceivedResponse;
            pendingRequest.OnRetry += this.PendingRequestOnRetry;
            pendingRequest.OnError += this.PendingRequestOnOnError;
            pendingRequest.StartRequest();
            return pendingRequest;
        }

        private void PendingRequestOnSendRequest(ServerRequestEventArgs eventArgs)
        {
            this.OnSendRequest.SafeInvoke(eventArgs);
        }

        private void PendingRequestOnReceivedResponse(ServerResponse serverResponse)
        {
            this.OnReceivedResponse.SafeInvoke(serverResponse);
        }

        private void PendingRequestOnRetry(ServerResponse serverResponse)
        {
            this.OnRetry.SafeInvoke(serverResponse);
        }

        private void PendingRequestOnOnError(ServerResponse serverResponse)
        {
            this.OnError.SafeInvoke(serverResponse);
        }

        private void FinalizeRequest()
        {
            var finishedRequest = this._pendingRequest;
            this._pendingRequest = null;
            
            // The callback runs, and any exception it throws is logged. The entry is removed
            // either way, so the queue keeps moving on the next frame.
            if (this._callbacksByRequest.ContainsKey(finishedRequest))
            {
                var callback = this._callbacksByRequest[finishedRequest];
                
                try
                {
                    callback.Invoke(finishedRequest);
                }
                catch (Exception ex)
                {
                    this.InternalLogger.SafeLog(CALLBACK_ERROR_FORMAT, LogLevelType.Error, ex);
                }
                this._callbacksByRequest.Remove(finishedRequest);
            }
        }

        private bool IsThereNoPendingRequests()
        {
            // True only when the queue is empty and no request is active.
            return this._gameServerRequests.Count <= 0 && this._pendingRequest == null;
        }
    }
}
