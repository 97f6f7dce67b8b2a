/*
 * Waits for the attribution callback, forwards the raw conversion data to the game server and
 * stores the server's processed answer. Execute retains the command and starts a wait for the
 * callback. On success the raw data goes to analytics and then to the server, with the real server
 * communicator bound briefly if the player is in the tutorial. The server response fills
 * AppsFlyerModel and a people update, and Release runs once the request promise settles.
 */
using BoardKings.Analytics;
using BoardKings.Analytics.Events;
using BoardKings.Appsflyer.Communication;
using BoardKings.Appsflyer.Data;
using BoardKings.Game.Communication;
using BoardKings.Logs;
using BoardKings.Player;
using MideRel.Appsflyer;
using MideRel.Configuration.Interfaces;
using MideRel.Logs;
using MideRel.ServerComms.Interfaces;
using strange.extensions.command.impl;
using BoardKings.Game.Communication.Server;
using BoardKings.Analytics.Events.Data;

namespace BoardKings.Appsflyer.Commands
{
    public class AppsflyerProcessConversionDataCommand : Command
    {
        private const string TUTORIAL_MOCK_SERVER_LOG_PREFIX = "TutorialServer";
        private const string LOGGER_PREFIX = "AppsflyerProcessConversionDataCommand";


        /// <summary>
        /// Set in Initialize, which runs after injection, so the injected logging service is
        /// available before Execute uses the logger.
        /// </summary>
        private MideRel.Logs.IJellyLogger _logger;

        public AppsflyerProcessConversionDataCommand()
        {
        }

        [Inject]
        public IAppsflyerManager AppsflyerManager { get; private set; }

        [Inject]
        public IPlayerModel PlayerModel { get; private set; }

        [Inject]
        public IAppsFlyerModel AppsFlyerModel { get; private set; }

        [Inject]
        public IConfigurationManager ConfigurationManager { get; private set; }

        [Inject]
        public IGameServerMediatorService GameServerMediatorService { get; private set; }

        [Inject]
        public IBKAnalyticsManager BKAnalyticManager { get; private set; }

        [Inject]
        public IBKLoggingService BKLoggingService { get; private set; }

        [PostConstruct]
        public void Initialize()
        {
            _logger = BKLoggingService.GetLogger(LOGGER_PREFIX);
        }

        public override void Execute()
        {
            // Retained because the result arrives later through a callback; the matching Release
            // is attached to the server request promise.
            Retain();
            _logger.Log("Waiting for appsflyer conversion data to arrive", LogLevelType.Log);
            AppsflyerManager.ProcessConversionData(ProcessConversionData);

        }

        /// <summary>
        /// Keeps the current binding in an out parameter so it can be restored. It then replaces
        /// the binding with a singleton built from the server configuration.
        /// </summary>
        private void BindNonTutorialCommunicator(out IServerCommunicator previousCommunicator)
        {
            previousCommunicator = injectionBinder.GetInstance<IServerCommunicator>();

            injectionBinder.Unbind<IServerCommunicator>();
            var conf = ConfigurationManager.GetConfiguration<BKServerConfiguration>();
            var realCommunicator = conf.Instatiate(BKLoggingService, injectionBinder);
            injectionBinder.Bind<IServerCommunicator>().To(realCommunicator).ToSingleton();
        }

        /// <summary>
        /// Restores the saved binding as a singleton, so code resolved later gets back the
        /// communicator that was active before the swap.
        /// </summary>
        private void RebindTutorialCommunicator(IServerCommunicator previousCommunicator)
        {
            injectionBinder.Unbind<IServerCommunicator>();
            injectionBinder.Bind<IServerCommunicator>().To(previousCommunicator).ToSingleton();
        }

        private void ProcessConversionData(AppsflyerConversionData appsflyerConversionData)
        {

            _logger.Log("Processing converion data: {0}", LogLevelType.Log, appsflyerConversionData);

            // The error branch returns before any request is made, so no server promise is created
            // and the Finally that releases the command is never attached.
            if (appsflyerConversionData.IsError)
            {
                _logger.Log("Error getting conversion data from appsflyer: {0}",
                    LogLevelType.Error, appsflyerConversionData.Error);
                return;
            }

            ReportRawDataToAnalytics(appsflyerConversionData);

            var appsflyerId = AppsflyerManager.AppsflyerId;
            var isOnTutorial = PlayerModel.IsOnTutorial;
            IServerCommunicator previousCommunicator = null;
            // The swap brackets only the SendAttributionData call, and the old binding is restored
            // right after the call returns rather than when the response arrives.
            if (isOnTutorial)
            {
                BindNonTutorialCommunicator(out previousCommunicator);
            }
            var sendAttributionDataPromise = GameServerMediatorService.SendAttributionData(appsflyerId, appsflyerConversionData.RawConversionData);

            if (isOnTutorial)
            {
                RebindTutorialCommunicator(previousCommunicator);
            }

            // Then handles a successful response only. Finally calls Release after success or
            // failure, which ends the retention that Execute started.
            sendAttributionDataPromise.Then(OnServerReturnedConversionData);
            sendAttributionDataPromise.Finally(Release);
        }

        private void OnServerReturnedConversionData(ServerResponseSetAttributionData response)
        {
            _logger.Log("Game Server returned processed AppsFlyer data!", LogLevelType.Log);
            var conversionData = new AppsFlyerData();
            conversionData.IsOrganic = response.IsOrganic;
            conversionData.AppsFlyerId = response.AppsFlyerId;

            // Parameters are keyed by name, so a later entry with a repeated name overwrites an
            // earlier one.
            foreach (var parameter in response.AttributionData)
            {
                conversionData.AttributionData[parameter.Name] = parameter.Value;
            }

            AppsFlyerModel.SetAppsFlyerData(conversionData);
            ReportAnalytics(response);
        }

        private void ReportRawDataToAnalytics(AppsflyerConversionData appsflyerConversionData)
        {
            var playerAttributionAnalyticsEvent = new BKAnalyticsEventPlayerAttribution(appsflyerConversionData.RawConversionData);
            BKAnalyticManager.SendSessionEvent(playerAttributionAnalyticsEvent);
        }

        private void ReportAnalytics(ServerResponseSetAttributionData response)
        {
            var updateEvent = new BKAnalyticsComplexPeopleUpdateEvent();

            // Every value is sent as a set action, which replaces what the profile held before;
            // dynamic attribution parameters follow the fixed id and organic flag.
            updateEvent.RegisterPersonData(PersonProperty.AppflyerId, response.AppsFlyerId, MixPanelPeopleActionType.set);
            updateEvent.RegisterPersonData(PersonProperty.IsOrganic, response.IsOrganic, MixPanelPeopleActionType.set);

            foreach (var parameter in response.AttributionData)
            {
                updateEvent.RegisterDynamicPersonData(parameter.Name, parameter.Value, MixPanelPeopleActionType.set);
            }

            BKAnalyticManager.SendPeopleUpdate(updateEvent);
        }

    }
}
