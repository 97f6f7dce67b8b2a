/*
 * Holds server settings and builds the communicator from them: Instatiate picks a
 * GameServerCommunicatorMock when Mock is set, otherwise a TypedGameServerCommunicator given the
 * configured timeout and retry count as default request parameters. Either way the result receives
 * a logger tagged Comms.
 */
using MideRel.ServerComms.MetaData;
using MideRel.ServerComms.Interfaces;
using MideRel.Configuration.Interfaces;
using BoardKings.Logs;
using strange.extensions.injector.api;
using BoardKings.Game.Communication;
using BoardKings.Game.ServerMock.Communicator;


namespace BoardKings.Game.Communication.Server
{
	public class BKServerConfiguration : IConfigurable
	{
		private const string COMMS_LOG_PREFIX = "Comms";

		public bool Mock { get; set; }

		public string LoginFacebookId { get; set; }

		public string LoginFacebookAccessToken { get; set; }

		public string LoginThirdPartyId { get; set; }

		public string LoginDeviceId { get; set; }

		public string ServerUrl { get; set; }

		public int RequestTimeoutSecs { get; set; }

        public int RequestMaxRetries { get; set; }

		public IServerCommunicator Instatiate(IBKLoggingService loggingService, IInjectionBinder injectionBinder)
		{
			// The mock is assigned to this variable, so it derives from
			// TypedGameServerCommunicator and shares the logger step below.
			TypedGameServerCommunicator communicator = null;

			if (Mock)
			{
			    communicator = new GameServerCommunicatorMock(ServerUrl, injectionBinder);
			}
			else
			{
                communicator = new TypedGameServerCommunicator(ServerUrl);

                communicator.DefaultRequestParameters = new RequestParameters(RequestTimeoutSecs, RequestMaxRetries);
            }

            communicator.InternalLogger = loggingService.GetLogger(COMMS_LOG_PREFIX);

            return communicator;
		}
	}
}
