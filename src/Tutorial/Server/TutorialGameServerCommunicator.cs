/*
 * Sends the game's typed server requests to the tutorial mock server instead of the network. Each
 * request wraps the shared server in a request whose bus is a mock, with the response delay read
 * from configuration. The injected members must be set before the first request, because the
 * server is created, injected and initialized at that point.
 */
using System.Collections.Generic;
using BoardKings.Game.Communication;
using BoardKings.Game.ServerMock.Communicator;
using BoardKings.Game.Session;
using MideRel.Configuration.Interfaces;
using MideRel.ServerComms.GameServerComms;
using MideRel.ServerComms.Interfaces;
using MideRel.ServerComms.MetaData;
using strange.extensions.injector.api;

namespace BoardKings.Tutorial.Server
{
    /// <summary>
    /// Answers every request from one tutorial mock server, kept for the whole tutorial so its baked
    /// sequence advances from request to request. The server is made on the first request, from the
    /// tutorial context the startup check has filled.
    /// </summary>
    public class TutorialGameServerCommunicator : TypedGameServerCommunicator
    {
        [Inject]
        public IInjectionBinder InjectionBinder { get; set; }

        [Inject]
        public TutorialContext TutorialContext { get; set; }

        [Inject]
        public ISessionModel SessionModel { get; set; }

        [Inject]
        public IConfigurationManager ConfigurationManager { get; set; }

        /// <summary>
        /// There is one server per communicator, created on first use. Reusing it keeps the
        /// position in the baked sequence from one request to the next.
        /// </summary>
        private TutorialMockServer _server;

        public TutorialGameServerCommunicator(string serverBaseAddress) : base(serverBaseAddress)
        {
        }

        protected override IServerRequest CreateServerRequest(string url, Dictionary<string, string> headers, byte[] serializedRequest, RequestParameters parameters)
        {
            // The delay is read on every request, so a changed configuration applies to later
            // requests.
            float responseDelay = ConfigurationManager.GetConfiguration<MockConfiguration>().MockServerResponseDelay;
            return new TutorialGameServerRequest(url, headers, serializedRequest, parameters, GetServer(), ServerBaseAddress, responseDelay);
        }

        private TutorialMockServer GetServer()
        {
            if (_server == null)
            {
                _server = new TutorialMockServer();
                // Injection runs before Initialize, so any injected members are in place when
                // Initialize runs.
                InjectionBinder.injector.Inject(_server);
                _server.Initialize(TutorialContext.StartSequenceId, TutorialContext.BoardData, SessionModel.LastLoginResponse);
            }
            return _server;
        }
    }

    /// <summary>
    /// A game server request whose transport bus answers from the tutorial mock server, after the
    /// configured delay, instead of the network.
    /// </summary>
    public class TutorialGameServerRequest : GameServerRequest
    {
        private readonly TutorialMockServer _server;
        private readonly string _baseAddress;
        private readonly float _responseDelay;

        public TutorialGameServerRequest(string url, Dictionary<string, string> headers, byte[] serializedRequest, RequestParameters parameters,
            TutorialMockServer server, string baseAddress, float responseDelay) : base(url, headers, serializedRequest, parameters)
        {
            _server = server;
            _baseAddress = baseAddress;
            _responseDelay = responseDelay;
        }

        protected override IRequestResponseBus CreateRequestBus(string url, byte[] serializedRequest, Dictionary<string, string> headers)
        {
            // A new mock bus is made for each request, but every bus shares the same server.
            return new RequestResponseBusMock(_server, url, serializedRequest, _baseAddress, _responseDelay);
        }
    }
}
