/*
 * Routes game server traffic to an in-process mock server. The communicator overrides request
 * creation to build GameServerRequestMock objects that carry the injection binder and base
 * address. When such a request is asked for its request bus, it creates a new MockServer, injects
 * and initializes it, and wraps it in a RequestResponseBusMock with the response delay from
 * MockConfiguration.
 */
using BoardKings.Game.ServerMock.Server;
using MideRel.Configuration.Interfaces;
using MideRel.ServerComms.GameServerComms;
using MideRel.ServerComms.Interfaces;
using MideRel.ServerComms.MetaData;
using strange.extensions.injector.api;
using System.Collections.Generic;
using BoardKings.Game.Communication;
using BoardKings.Tutorial;

namespace BoardKings.Game.ServerMock.Communicator
{
    public class GameServerCommunicatorMock : TypedGameServerCommunicator
    {
        private IInjectionBinder _injectionBinder;

        public GameServerCommunicatorMock(string serverBaseAddress, IInjectionBinder injectionBinder) : base(serverBaseAddress)
        {
            _injectionBinder = injectionBinder;
        }

        protected override IServerRequest CreateServerRequest(string url, Dictionary<string, string> headers, byte[] serializedRequest, RequestParameters parameters)
        {
            return new GameServerRequestMock(url, headers, serializedRequest, parameters, _injectionBinder, ServerBaseAddress);
        }
    }

    public class GameServerRequestMock : GameServerRequest
    {
        private IInjectionBinder _injectionBinder;
        private readonly string _baseAddress;

        private MockConfiguration _mockConfiguration;

        public GameServerRequestMock(string url, Dictionary<string, string> headers, byte[] serializedRequest, RequestParameters parameters, IInjectionBinder injectionBinder, string baseAddress) :
            base(url, headers, serializedRequest, parameters)
        {
            _injectionBinder = injectionBinder;
            // MockConfiguration is looked up once per request when it is constructed, so each
            // request uses the delay configured at that moment.
            _mockConfiguration = _injectionBinder.GetInstance<IConfigurationManager>().GetConfiguration<MockConfiguration>();
            _baseAddress = baseAddress;
        }

        protected override IRequestResponseBus CreateRequestBus(string url, byte[] serializedRequest, Dictionary<string, string> headers)
        {
            MockServer server = new MockServer();
            // A new server per bus means each request runs against a freshly injected and
            // initialized MockServer.
            _injectionBinder.injector.Inject(server);
            server.Initilize();

            return new RequestResponseBusMock(server, url, serializedRequest, _baseAddress, _mockConfiguration.MockServerResponseDelay);
        }
    }
}
