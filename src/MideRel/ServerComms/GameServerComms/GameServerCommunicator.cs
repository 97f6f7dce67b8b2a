/*
 * Sends typed requests to a game server and returns typed responses. SendRequest builds the URL
 * from the base address, endpoint and path parameters, and serializes the request to JSON as UTF-8
 * bytes. It wraps both in a GameServerRequest with a shared JSON Content-Type header and queues it
 * on a request marshal, by default a SequentialRequestsMarshal. When the marshal finishes a
 * request, HandleRequestCallback deserializes the body, calls the caller's callback, then raises
 * the response to listeners registered by response type through ServerMessaging. The marshal's
 * send, response, retry and error events are re-raised on this object.
 */
using System;
using System.Collections.Generic;
using System.Text;
using MideRel.Extensions;
using MideRel.Logs;
using MideRel.ServerComms.EventArguments;
using MideRel.ServerComms.Interfaces;
using MideRel.ServerComms.MetaData;
using MideRel.Utils;
using UnityEngine;

namespace MideRel.ServerComms.GameServerComms
{
    public class GameServerCommunicator : IJellyLoggable, IServerCommunicator, IServerMessaging, IServerRequestCallbacks
    {
        /// <summary>
        /// With GameServerRequest an Ok reply carries an empty error message, so the text becomes a
        /// newline followed by this suffix.
        /// </summary>
        private const string DESERIALIZE_ERROR_MESSAGE = "{0}\nCouldn't deserialize response to target type";

        protected IJellyLogger CurrentLogger;
        protected IServerMessaging ServerMessaging;
        protected IRequestsMarshal RequestsMarshal;
        protected string ServerBaseAddress;
        /// <summary>
        /// The Settings setter ignores null, so constructing with no settings keeps this default.
        /// </summary>
        protected CommunicatorSettings InternalSettings = CommunicatorSettings.Default;

        /// <summary>
        /// One dictionary is passed by reference to every request created, holding the Content-Type
        /// entry added in the constructor.
        /// </summary>
        private readonly Dictionary<string, string> _headers = new Dictionary<string, string>();

        public GameServerCommunicator(string serverBaseAddress, CommunicatorSettings settings = null)
        {
            this.DefaultRequestParameters = RequestParameters.DefaultParameters;
            this.Settings = settings;
            // Set before the marshal exists: ApplyLogger finds RequestsMarshal null and does
            // nothing, and CreateRequestMarshal below copies this logger into the new marshal
            // instead.
            this.InternalLogger = new UnityLogger();
            this.ServerBaseAddress = serverBaseAddress;
            this.ServerMessaging = new ServerMessaging();
            this.SetupRequestMarshal();
            this._headers.Add("Content-Type", "application/json");
        }

        public event Action<ServerRequestEventArgs> OnSendRequest;
        public event Action<ServerResponse> OnReceivedResponse;
        public event Action<ServerResponse> OnRetry;
        public event Action<ServerResponse> OnError;

        public RequestParameters DefaultRequestParameters { get; set; }

        public IJellyLogger InternalLogger
        {
            get { return this.CurrentLogger; }
            // Later assignments also reach the marshal through ApplyLogger. Requests that were
            // already created keep the logger they were given in CreateServerRequest.
            set
            {
                this.CurrentLogger = value;
                this.ApplyLogger(this.CurrentLogger);
            }
        }

        public CommunicatorSettings Settings
        {
            get { return this.InternalSettings; }
            set
            {
                // Null and the current instance are both ignored, so this setter never stores
                // null.
                if (value == null || value == this.InternalSettings)
                {
                    return;
                }
                this.InternalSettings = value;
            }
        }

        private void SetupRequestMarshal()
        {
            this.RequestsMarshal = this.CreateRequestMarshal();
            this.RequestsMarshal.OnSendRequest += this.RequestMarshalOnSendRequest;
            this.RequestsMarshal.OnReceivedResponse += this.RequestMarshalOnReceivedResponse;
            this.RequestsMarshal.OnRetry += this.RequestMarshalOnRetry;
            this.RequestsMarshal.OnError += this.RequestMarshalOnOnError;
        }

        /// <summary>
        /// Override point for another queuing strategy; whatever is returned gets the four event
        /// handlers wired in SetupRequestMarshal.
        /// </summary>
        protected virtual IRequestsMarshal CreateRequestMarshal()
        {
            var requestMarshal = new SequentialRequestsMarshal { InternalLogger = this.InternalLogger };
            return requestMarshal;
        }

        private void RequestMarshalOnSendRequest(ServerRequestEventArgs eventArgs)
        {
            this.OnSendRequest.SafeInvoke(eventArgs);
        }

        private void RequestMarshalOnReceivedResponse(ServerResponse serverResponse)
        {
            this.OnReceivedResponse.SafeInvoke(serverResponse);
        }

        private void RequestMarshalOnRetry(ServerResponse serverResponse)
        {
            this.OnRetry.SafeInvoke(serverResponse);
        }

        private void RequestMarshalOnOnError(ServerResponse serverResponse)
        {
            this.OnError.SafeInvoke(serverResponse);
        }

        public int SendRequest<TRequest, TResponse>(string endPoint, TRequest request, Action<Response<TResponse>> callback = null, RequestParameters requestParameters = null, params string[] urlParameters) where TRequest : class where TResponse : class
        {
            // URL building and serialization run outside the try below. A malformed base address
            // or a serialization exception therefore reaches the caller of SendRequest, not the
            // callback.
            var serverUrl = this.BuildUrl(endPoint, urlParameters);
            var serializedRequest = this.SerializeRequest(request);

            // A null argument falls back to DefaultRequestParameters, which starts as
            // RequestParameters.DefaultParameters.
            requestParameters = requestParameters ?? this.DefaultRequestParameters;

            var serverRequest = this.CreateServerRequest(serverUrl, this._headers, serializedRequest, requestParameters);

            try
            {
                // The marshal only knows IServerRequest; the lambda keeps TResponse and the
                // caller's callback for the typed handling later.
                this.RequestsMarshal.SendRequest(serverRequest, gameServerRequest => this.HandleRequestCallback(callback, gameServerRequest));
            }
            catch (Exception ex)
            {
                // A queuing failure reaches the caller's callback at once as a Fail response with
                // null data. Unlike the normal path, it is not raised to registered listeners.
                var requestName = request != null ? request.GetType().Name : "Unknown";
                var message = $"Unable to send request {requestName} to end point {endPoint}: {ex.Message}";
                this.InternalLogger.SafeLog(message, LogLevelType.Exception);
                var responseData = new ServerResponse(serverRequest.RequestId, ResponseStatusType.Fail, null, message);
                callback.SafeInvoke(new Response<TResponse>(responseData, null));
            }

            // The id is returned even when queuing failed, and it matches the id in that Fail
            // response. With GameServerRequest it is a random int.
            return serverRequest.RequestId;
        }

        public void Reset()
        {
            if (this.RequestsMarshal == null)
            {
                return;
            }

            this.InternalLogger.SafeLog("Resetting communicator", LogLevelType.Warn);
            // With SequentialRequestsMarshal this only unhooks it from the per-frame update, so
            // queued requests stop advancing.
            this.RequestsMarshal.Reset();
        }
        
        protected virtual IServerRequest CreateServerRequest(string url, Dictionary<string, string> headers, byte[] serializedRequest, RequestParameters parameters)
        {
            // Each request receives the logger current at creation time.
            var request = new GameServerRequest(url, headers, serializedRequest, parameters) { InternalLogger = this.InternalLogger };
            return request;
        }
        
        protected virtual void HandleRequestCallback<TResponse>(Action<Response<TResponse>> callback, IServerRequest gameServerRequest) where TResponse : class
        {
            var serverResponse = this.GetServerResponse(gameServerRequest);
            var responseData = this.DeserializeResponse<TResponse>(serverResponse.ResponseData);
            
            // An Ok reply whose body did not deserialize is reported as Fail with the deserialize
            // message. The raw body and retry count are kept so the caller can inspect them.
            if (IsInvalidResponse(serverResponse, responseData))
            {
                var errorMessage = string.Format(DESERIALIZE_ERROR_MESSAGE, serverResponse.ErrorMessage);
                serverResponse = new ServerResponse(serverResponse.RequestId, ResponseStatusType.Fail, serverResponse.ResponseData, errorMessage, serverResponse.RetryCount);
            }

            var response = new Response<TResponse>(serverResponse, responseData);
            
            this.InternalLogger.SafeLog($"Response received:\n{response}");
            
            // The caller's callback runs first; listeners registered for TResponse are notified
            // after it.
            callback.SafeInvoke(response);
            this.Raise(response);
        }

        protected virtual ServerResponse GetServerResponse(IServerRequest gameServerRequest)
        {
            return gameServerRequest.GetResponse();
        }

        private static bool IsInvalidResponse<TResponse>(ServerResponse serverResponse, TResponse responseData) where TResponse : class
        {
            // Fail and Timeout replies with null data are left unchanged; only an Ok reply with no
            // usable data counts as invalid.
            return serverResponse.ResponseStatus == ResponseStatusType.Ok && responseData == null;
        }

        private string BuildUrl(string endPoint, params string[] parameters)
        {
            // Example: base "B", endpoint "login" and parameters "42","x" give "B/login/42/x".
            // With no parameters the result is "B/login/", with a trailing slash.
            var builder = new StringBuilder($"{this.ServerBaseAddress}/{endPoint}");
            if (!parameters.IsNullOrEmpty())
            {
                foreach (var parameter in parameters)
                {
                    builder.Append($"/{parameter}");
                }    
            }
            else
            {
                builder.Append("/");
            }
            

            // The current local time as an OLE Automation date makes every URL differ, so cached
            // replies are not reused.
            if (this.Settings.PreventCachedReponses)
            {
                builder.Append($"?{DateTime.Now.ToOADate()}");
            }

            // Uri throws on a base address it cannot parse as absolute. AbsoluteUri returns the
            // normalized, escaped form.
            var uri = new Uri(builder.ToString());
            return uri.AbsoluteUri;
        }

        protected virtual TResponse DeserializeResponse<TResponse>(string responseData) where TResponse : class
        {
            return JsonUtil.Deserialize<TResponse>(responseData);
        }

        protected virtual byte[] SerializeRequest(object request)
        {
            // The JSON is sent as UTF-8 bytes.
            return Encoding.UTF8.GetBytes(this.GetRequestString(request));
        }

        protected virtual string GetRequestString(object request)
        {
            return JsonUtil.Serialize(request);
        }

        public void Register<TResponse>(Action<Response<TResponse>> listenerMethod)
        {
            this.ServerMessaging.Register(listenerMethod);
        }

        public void Unregister<TResponse>(Action<Response<TResponse>> listenerMethod)
        {
            this.ServerMessaging.Unregister(listenerMethod);
        }

        public void Raise<TResponse>(Response<TResponse> response)
        {
            this.ServerMessaging.Raise(response);
        }

        protected virtual void ApplyLogger(IJellyLogger currentLogger)
        {
            // Only a marshal implementing IJellyLoggable receives the logger; any other marshal is
            // left as it is.
            var marshall = this.RequestsMarshal as IJellyLoggable;
            if (marshall != null)
            {
                marshall.InternalLogger = currentLogger;
            }
        }
    }
}
