/*
 * Routes game analytics events to several pipelines, each an AnalyticsManager built from a
 * batcher, a serializer and a sender. Initialize reads the analytics configuration and, when it is
 * enabled, builds the anonymous, Facebook and AppsFlyer pipelines. BeginSession adds the
 * in-session and people pipelines, and EndSession drops them again. Session events and people
 * updates raised before a session begins are queued, then replayed by FlushWaitingEvents once the
 * session starts. Before sending, each event is filled with device, player, economy, quest,
 * tournament and server-supplied properties read from the injected models. Session and travel
 * statistics objects live between their begin and end calls and feed the end events.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BoardKings.Analytics.Events;
using BoardKings.Analytics.Events.Preloading;
using BoardKings.Analytics.Sender;
using BoardKings.Analytics.Serializer;
using BoardKings.Appsflyer;
using BoardKings.Appsflyer.Data;
using BoardKings.Board;
using BoardKings.Building;
using BoardKings.Cards.Context;
using BoardKings.DeepLink;
using BoardKings.External.Facebook;
using BoardKings.Game;
using BoardKings.Game.Communication;
using BoardKings.Game.FeatureFlags;
using BoardKings.Game.Session;
using BoardKings.GUI.Shop.Communication.ServerObjects;
using BoardKings.Inventory;
using BoardKings.Landmarks;
using BoardKings.Layouts;
using BoardKings.LoginSettings;
using BoardKings.Logs;
using BoardKings.Mingleboard.Data;
using BoardKings.Multipliers;
using BoardKings.Path.Data;
using BoardKings.Player;
using BoardKings.Police;
using BoardKings.Population;
using BoardKings.Promotion;
using BoardKings.Quests;
using BoardKings.Services;
using BoardKings.Timing;
using BoardKings.Tournament;
using BoardKings.Tournament.Data;
using BK.FriendConnector;
using MideRel.Analytics;
using MideRel.Appsflyer;
using MideRel.Configuration.Interfaces;
using MideRel.Facebook;
using MideRel.Extensions;
using MideRel.JellyAdIdentifier;
using MideRel.Logs;
using RSG;
using UnityEngine;
using MideRel.Configuration.BuiltIn;

namespace BoardKings.Analytics
{
	/// <summary>
	/// Dependencies arrive through the [Inject] properties, and Initialize, marked [PostConstruct],
	/// reads them. Callers must therefore not send events before injection has completed.
	/// </summary>
	public class BKAnalyticsManager : IBKAnalyticsManager
	{
		/// <summary>
		/// Logger name passed to BKLoggingService.GetLogger in Initialize.
		/// </summary>
		private const string LOGGER_PREFIX = nameof(BKAnalyticsManager);
        /// <summary>
        /// Written to the Env field of preloading events when the NoAdmin feature flag is off.
        /// </summary>
        private const string DEV_ENVIRONMENT = "DEV";
        /// <summary>
        /// Fallback TriggeredBy value, used when a deep link exists but carries no AnalyticsType.
        /// </summary>
        private const string SESSION_TRIGGERED_BY_NOTIFICATION_PARAM_VALUE = "Notification";
        /// <summary>
        /// Key looked up in the AppsFlyer attribution data to fill AdsMediaSource on session
        /// events.
        /// </summary>
        private const string MEDIA_SOURCE_KEY = "Ads_media_source";

        /// <summary>
        /// Pipeline for in-session events. It is created in BeginSession and set to null in
        /// EndSession, so it exists only while a session is open.
        /// </summary>
        private IAnalyticsManager _inSessionAnalyticsManager;
        /// <summary>
        /// Pipeline for events sent without a session. It is rebuilt from the current configuration
        /// each time ReinitializeAnonymousTracking runs.
        /// </summary>
        private IAnalyticsManager _anonymousAnalyticsManager;
        /// <summary>
        /// Facebook and AppsFlyer pipelines receive copies of both anonymous and in-session events.
        /// Both are built once in Initialize.
        /// </summary>
        private IAnalyticsManager _facebookAnalyticsManager;
        private IAnalyticsManager _appsflyerAnalyticsManager;
        /// <summary>
        /// People-update pipeline, created in BeginSession and cleared in EndSession, like the
        /// in-session one.
        /// </summary>
        private IAnalyticsManager _peopleAnalyticsManager;
        /// <summary>
        /// Running counter stamped as EventNumber on each session event. UpdateSessionSequence
        /// resets it to 0 when the session number changes.
        /// </summary>
        private int _sessionEventSequence;

		/// <summary>
		/// UpdateSessionSequence compares this with SessionModel.SessionNumber to decide whether to
		/// restart the event numbering.
		/// </summary>
		private int _lastSavedSessionNumber = Int32.MinValue;
        private MideRel.Logs.IJellyLogger _logger;
        /// <summary>
        /// Created in BeginSession and read through SessionStatistics, which throws while this is
        /// null.
        /// </summary>
        private BKSessionStatistics _sessionStatistics;
        /// <summary>
        /// Server-supplied properties merged by ApplyServerSessionCommonProperties and attached to
        /// each session event as dynamic super properties.
        /// </summary>
        private IDictionary<string, object> _serverCommonProperties = new Dictionary<string, object>();
        /// <summary>
        /// Server-supplied properties attached only to the session-start event.
        /// </summary>
        private IDictionary<string, object> _sessionStartProperties = new Dictionary<string, object>();
		/// <summary>
		/// Non-null from InternalBeginTravel until a non-paused EndTravel clears it.
		/// </summary>
		private BKTravelStatistics _travelStatistics;

		/// <summary>
		/// Session events raised before BeginSession, each stamped with its time when queued.
		/// FlushWaitingEvents replays them in the order they were added.
		/// </summary>
		private List<BaseBKAnalyticsSessionEvent> _sessionEventWaitingList = 
			new List<BaseBKAnalyticsSessionEvent>();
		/// <summary>
		/// People updates raised before BeginSession, replayed by FlushWaitingEvents after the
		/// queued session events.
		/// </summary>
		private List<BKAnalyticsComplexPeopleUpdateEvent> _peopleUpdateWaitingList =
			new List<BKAnalyticsComplexPeopleUpdateEvent>();
		/// <summary>
		/// Set by LoadAnonymousTrackingData from the configured token when that token is non-empty.
		/// </summary>
		private string _cloudAnalyticsAuthenticationToken;
		private string _cloudAnalyticsGameId;
		/// <summary>
		/// Set inside the deep-link promise callback in BeginSession, then copied into the session
		/// start and session end events.
		/// </summary>
		private string _currentSessionTriggeredBy;
        /// <summary>
        /// Computed once per BeginSession by GetCurrentSale and stamped on every session event as
        /// CurrentSale.
        /// </summary>
        private string _sessionCurrentSale;

		[Inject]
		public ISessionModel SessionModel { get; private set; }

		[Inject]
		public IConfigurationManager ConfigurationManager { get; private set; }

		[Inject]
		public IPlayerModel PlayerModel { get; private set; }

		[Inject]
		public BoardKings.Economy.IResourcesModel ResourcesModel { get; set; }

		[Inject]
		public IQuestModel QuestModel { get; private set; }

		[Inject]
		public ILocalPlayerPoliceModel LocalPlayerPoliceModel { get; private set; }

		[Inject]
		public CardContext CardContext { get; private set; }

		[Inject]
		public IAppsFlyerModel AppsFlyerModel { get; private set; }
		
		[Inject]
		public MideRel.Appsflyer.IAppsflyerManager AppsflyerManager { get; private set; }
		
		[Inject]
		public IBoardModel BoardModel { get; private set; }

		[Inject]
		public MideRel.Facebook.IFacebookManager FacebookManager { get; private set; }
		
		[Inject]
		public IBKFacebookService BKFacebookService { get; private set; }

		[Inject]
		public IBKLoggingService BKLoggingService { get; private set; }

		[Inject]
		public IFeatureFlagsModel FeatureFlagsModel { get; private set; }

		[Inject]
		public IBKLoadingService BKLoadingService { get; private set; }

		[Inject]
		public IDeepLinkModel DeepLinkModel { get; private set; }

		[Inject]
		public IServerTimeTranslator ServerTimeTranslator { get; private set; }

		[Inject]
		public ILoginSettingsModel LoginSettingsModel { get; private set; }

		[Inject]
		public IPromotionManager PromotionManager { get; set; }
		
		[Inject]
		public IInventoryModel InventoryModel { get; private set; }
		
		[Inject]
		public IFriendsManagementService FriendsManagementService { get; private set; }
		
		[Inject]
		public ILandmarkService LandmarkService { get; private set; }
		
		[Inject]
		public IPopulationService PopulationService { get; private set; }
		
		[Inject]
		public IQualitySettingsService QualitySettingsService { get; private set; }
		
		[Inject]
		public ITournamentCampaignService TournamentCampaignService { get; private set; }
		
		[Inject]
		public ILayoutQuestService LayoutQuestService { get; private set; }
		
		[Inject]
		public IMultiplierService MultiplierService { get; private set; }
		

		/// <summary>
		/// Throws NotSupportedException until BeginSession has run once. After EndSession it still
		/// returns the last session's object, because EndSession does not clear the field.
		/// </summary>
		public BKSessionStatistics SessionStatistics
		{
			get
			{
				if (_sessionStatistics != null)
				{
					return _sessionStatistics;
				}
				
				throw new NotSupportedException("Never was in session");
				
			}
		}

		/// <summary>
		/// Throws while no travel statistics exist. After a paused EndTravel it returns the same
		/// object, now reset.
		/// </summary>
		public BKTravelStatistics TravelStatistics
		{
			get
			{
				if(_travelStatistics!=null)
				{
					return _travelStatistics;
				}

				throw new NotSupportedException("Never was in travel");

			}
		}
		
		/// <summary>
		/// Set true by BeginSession and false by EndSession. It decides whether session events and
		/// people updates are sent or queued.
		/// </summary>
		public bool IsInSession { get; private set; }
        public bool IsInTravel { get; private set; }

        /// <summary>
        /// Assigned from configuration in Initialize. When false, the send, flush and reinitialize
        /// methods return at once without doing anything.
        /// </summary>
        public bool IsEnabled { get; set; }

        /// <summary>
        /// Splits the complex update into its sub-events and logs each one through the people
        /// pipeline. Before a session begins, the whole complex event is queued instead.
        /// </summary>
        public void SendPeopleUpdate(BKAnalyticsComplexPeopleUpdateEvent bkComplexPeopleUpdateEvent)
        {
            if (!IsEnabled)
            {
                return;
            }

            if (!IsInSession)
			{
                _logger.Log("Cannot send 'People' updates before session began", LogLevelType.Warn);
	            _logger.Log("The event will be sent when the session begin.", LogLevelType.Warn);
	            _peopleUpdateWaitingList.Add(bkComplexPeopleUpdateEvent);
				return;
			}
			
			foreach (BKAnalyticsPeopleUpdateEvent peopleUpdateEvent in bkComplexPeopleUpdateEvent.GetSubEvents())
			{
				_peopleAnalyticsManager.LogEvent(peopleUpdateEvent);
			}
		}

		/// <summary>
		/// Reloads the token and game id, then replaces the anonymous pipeline with a new one built
		/// from the current configuration.
		/// </summary>
		public void ReinitializeAnonymousTracking()
        {
            if (!IsEnabled)
            {
                return;
            }

            var configuration = ConfigurationManager.GetConfiguration<BKAnalyticsConfiguration>();
			LoadAnonymousTrackingData(configuration);
			_anonymousAnalyticsManager = SetupAnonymousAnalyticsManager(configuration);
		}

        /// <summary>
        /// Outside a session the event is timestamped now and queued, so its EventTime reflects
        /// when it was raised rather than when the session later began.
        /// </summary>
        public void SendSessionEvent(BaseBKAnalyticsSessionEvent bkAnalyticsEvent)
        {
            if (!IsEnabled)
            {
                return;
            }

            if (!IsInSession)
            {
                _logger.Log("Cannot send in-session analytics event before session began", LogLevelType.Warn);
                _logger.Log("The event will be sent when the session begin.", LogLevelType.Warn);

                // Save the event time
                bkAnalyticsEvent.EventTime = ServerTimeTranslator.CurrentUtcServerTime;

                _sessionEventWaitingList.Add(bkAnalyticsEvent);
                return;
            }

            SendSessionEventInternal(bkAnalyticsEvent);
        }

        /// <summary>
        /// setEventTime is false only for replayed queued events, which already carry the time
        /// stamped when they were queued.
        /// </summary>
        private void SendSessionEventInternal(BaseBKAnalyticsSessionEvent bkAnalyticsEvent, bool setEventTime = true)
        {
            CommonPopulateSessionEvent(bkAnalyticsEvent, setEventTime);

            // Each session event goes to the in-session, Facebook and AppsFlyer pipelines.
            SendEvent(bkAnalyticsEvent, _inSessionAnalyticsManager, _facebookAnalyticsManager, _appsflyerAnalyticsManager);
        }

        /// <summary>
        /// Anonymous events get only the device and version fields, with no session counter. They
        /// go to the anonymous, Facebook and AppsFlyer pipelines.
        /// </summary>
        public void SendAnonymousEvent(BaseBKAnalyticsEvent bkAnalyticsEvent)
        {
            if (!IsEnabled)
            {
                return;
            }

            CommonPopulateAnonymousEvent(bkAnalyticsEvent);
            SendEvent(bkAnalyticsEvent, _anonymousAnalyticsManager, _facebookAnalyticsManager, _appsflyerAnalyticsManager);
        }

        public void SendPreloadingEvent(BaseBKPreloadAnalyticsEvent bkPreloadAnalyticsEvent)
        {
            // Only send preloading events while the client is still loading
            if (!IsEnabled || !FeatureFlagsModel.PreloadingAnalytics || BKLoadingService.IsLoaded)
            {
                return;
            }
            
            // Preloading events first receive player ids and the client session number. They then
            // pass through SendAnonymousEvent, which adds the device fields.
            CommonPopulatePreloadingEvent(bkPreloadAnalyticsEvent);
            SendAnonymousEvent(bkPreloadAnalyticsEvent);
        }


        /// <summary>
        /// Order matters here. The counter is reset before any event is numbered, and both
        /// pipelines are built before IsInSession turns true. The session-start event is sent
        /// inside the deep-link promise callback. If that promise is still pending, the queued
        /// events flushed below are sent first and take the lower EventNumbers.
        /// </summary>
        public void BeginSession()
        {
            if (IsInSession)
            {
                _logger.Log("Trying to begin session when already in session", LogLevelType.Error);
                return;
            }

            // Keeps the event counter when the same session number begins again, and restarts it
            // only for a new session number.
            UpdateSessionSequence();
			// The sale is captured once here, so CurrentSale does not change on later events of
			// this session.
			_sessionCurrentSale = GetCurrentSale();
			var config = ConfigurationManager.GetConfiguration<BKAnalyticsConfiguration>();
			_inSessionAnalyticsManager = SetupInSessionAnalyticsManager(config);
			_peopleAnalyticsManager = SetupPeopleAnalyticsManager(config);
            // Session statistics start from the current police count and energy.
            _sessionStatistics = new BKSessionStatistics(LocalPlayerPoliceModel.PoliceCount, ResourcesModel.Energy);
			// Must be set before FlushWaitingEvents runs, because SendPeopleUpdate queues again
			// whenever IsInSession is false.
			IsInSession = true;

			if (IsInTravel)
            {
                // Because travel could have started before session, and before time server lib was initialized take time again.
                TravelStatistics.ResetStartTime();
            }

            // The session-start event waits for the deep-link check, so that its TriggeredBy
            // reflects a launch from a deep link or notification.
            DeepLinkModel.CheckForDeepLinks().Then(data =>
            {
                _currentSessionTriggeredBy = ToSessionTriggeredBy(data);
                SendSessionStartEvent();
            });
            
			FlushWaitingEvents();
        }

        /// <summary>
        /// Replays queued session events without re-stamping their time, then replays queued people
        /// updates. Each list is cleared after its loop. People updates go back through
        /// SendPeopleUpdate, so they are dropped if IsEnabled has since become false.
        /// </summary>
        private void FlushWaitingEvents()
        {
	        foreach (var bkBaseAnalyticsEvent in _sessionEventWaitingList)
	        {
		        SendSessionEventInternal(bkBaseAnalyticsEvent, false);
	        }
			_sessionEventWaitingList.Clear();

	        foreach (var bkComplexPeopleUpdateEvent in _peopleUpdateWaitingList)
	        {
		        SendPeopleUpdate(bkComplexPeopleUpdateEvent);
	        }
			_peopleUpdateWaitingList.Clear();
        }

        /// <summary>
        /// Returns null when there is no deep link. Otherwise it returns the link's AnalyticsType,
        /// or "Notification" when that type is null.
        /// </summary>
        private static string ToSessionTriggeredBy(DeepLinkData deepLinkData)
        {
            if (deepLinkData == null)
            {
                return null;
            }
			
			return deepLinkData.AnalyticsType ?? SESSION_TRIGGERED_BY_NOTIFICATION_PARAM_VALUE;
        }

        /// <summary>
        /// An open travel is ended as paused first, so its travel-end event is sent inside the
        /// session. The session-end event is then sent while IsInSession is still true. Turning
        /// IsInSession false earlier would queue these events instead of sending them.
        /// </summary>
        public BKSessionStatistics EndSession(bool isQuit)
        {
            if (!IsInSession)
            {
                throw new NotSupportedException("Trying to end session when not in session");
            }

            if (IsInTravel)
            {
                // A paused end keeps IsInTravel true and only resets the statistics, so the travel
                // carries over into the next BeginSession.
                EndTravel(isPaused: true);
            }

            SendEndSessionEvent();

            var sessionStatistics = SessionStatistics;
            IsInSession = false;
			_inSessionAnalyticsManager = null;
			_peopleAnalyticsManager = null;
            return sessionStatistics;
        }

        /// <summary>
        /// Sends a travel-start event only when no travel was already active.
        /// </summary>
        public void BeginTravel(TravelType travelType, bool isSuggested = false)
        {
            if (!InternalBeginTravel())
            {
                return;
            }
			
            SendStartTravel(travelType, isSuggested);
        }

        /// <summary>
        /// Opens travel tracking without sending a travel-start event.
        /// </summary>
        public void BeginSilentTravel()
        {
            InternalBeginTravel();
        }

        /// <summary>
        /// The end event is built before the statistics are reset or cleared, because it reads
        /// them. A paused end returns the same, just-reset object and keeps the travel open. A full
        /// end returns the final statistics and clears the travel.
        /// </summary>
        public BKTravelStatistics EndTravel(bool isPaused)
        {
            if (!IsInTravel)
            {
                throw new NotSupportedException("Trying to end travel when not in travel");
            }

			SendEndTravelEvent(isPaused);

			if (isPaused)
            {
                TravelStatistics.Reset();
                return TravelStatistics;
            }
            
            var savedTravelStatistic = TravelStatistics;
            IsInTravel = false;
            _travelStatistics = null;

	        return savedTravelStatistic;
        }

        /// <summary>
        /// The trigger type is fixed to Intro. Like any session event, this one is queued if no
        /// session is open.
        /// </summary>
        public void SendPromotionFailEvent(string promotionId, PromotionFailReasonType reasonType, string failReasonDescription)
        {
            SendSessionEvent(new BKAnalyticsEventPromotionFail(promotionId, PromotionTriggerByType.Intro, reasonType,
                failReasonDescription));
        }

        /// <summary>
        /// Merges into the stored map, so later values overwrite the same keys and keys are never
        /// removed. Null or empty input is ignored.
        /// </summary>
        public void ApplyServerSessionCommonProperties(IDictionary<string, object> serverCommonProperties)
        {
            if (serverCommonProperties.IsNullOrEmpty())
            {
                return;
            }
            
            foreach (var serverCommonPropertyKeyValuePair in serverCommonProperties)
            {
                _serverCommonProperties[serverCommonPropertyKeyValuePair.Key] = serverCommonPropertyKeyValuePair.Value;
            }
        }

        /// <summary>
        /// Same merge rules as the common properties, but these values reach only the session-start
        /// event.
        /// </summary>
        public void ApplyServerSessionStartProperties(IDictionary<string, object> sessionStartProperties)
        {
            if (sessionStartProperties.IsNullOrEmpty())
            {
                return;
            }
            
            foreach (var serverCommonPropertyKeyValuePair in sessionStartProperties)
            {
                _sessionStartProperties[serverCommonPropertyKeyValuePair.Key] = serverCommonPropertyKeyValuePair.Value;
            }
        }

        /// <summary>
        /// Submits pending batched events from the anonymous, in-session, Facebook and AppsFlyer
        /// pipelines. FlushManagers skips any of them that are null, such as the in-session one
        /// outside a session.
        /// </summary>
        public void Flush()
        {
            if (!IsEnabled)
            {
                return;
            }
            
            FlushManagers(_anonymousAnalyticsManager, _inSessionAnalyticsManager,
                _facebookAnalyticsManager, _appsflyerAnalyticsManager);
        }

        /// <summary>
        /// Runs after injection. IsEnabled must be assigned before ReinitializeAnonymousTracking
        /// runs, because that method returns early while IsEnabled is false. A disabled
        /// configuration clears the pipelines and leaves every public send method as a no-op.
        /// </summary>
        [PostConstruct]
        public void Initialize()
        {
            _logger = BKLoggingService.GetLogger(LOGGER_PREFIX);
            
            var config = ConfigurationManager.GetConfiguration<BKAnalyticsConfiguration>();
            IsEnabled = config.IsEnabled;
            if (!IsEnabled)
            {
                this.Deconstruct();
                return;
            }
            ReinitializeAnonymousTracking();
            
            _facebookAnalyticsManager = SetupFacebookAnalyticsManager(config);
            _appsflyerAnalyticsManager = SetupAppsFlyerAnalyticsManager(config);
        }

        /// <summary>
        /// Drops the references to the anonymous, in-session, Facebook and AppsFlyer pipelines. It
        /// runs on teardown and from Initialize when analytics is disabled.
        /// </summary>
        [Deconstruct]
        private void Deconstruct()
        {
            _inSessionAnalyticsManager = null;
            _anonymousAnalyticsManager = null;
            _facebookAnalyticsManager = null;
            _appsflyerAnalyticsManager = null;
        }

        /// <summary>
        /// Hands the same event object to each pipeline in turn, then writes a trace log with the
        /// event name.
        /// </summary>
        private void SendEvent(BaseBKAnalyticsEvent analyticsEvent, params IAnalyticsManager[] analyticManagers)
        {
            foreach (var analyticManager in analyticManagers)
            {
                analyticManager.LogEvent(analyticsEvent);
            }
            JalsaVio.Log($"Sending Analytic Event: {analyticsEvent.EventName}", LogLevelType.Trace);
        }

        /// <summary>
        /// Example: with saved number 7 and an initialized model reporting 7, the counter is kept.
        /// A report of 8 saves 8 and resets the counter, so the next event gets EventNumber 1. When
        /// the model is not initialized, the counter is reset whatever the number is.
        /// </summary>
        private void UpdateSessionSequence()
        {
            if (SessionModel.IsInitialized && (_lastSavedSessionNumber == SessionModel.SessionNumber))
            {
                return;
            }

            _lastSavedSessionNumber = SessionModel.SessionNumber;
            _sessionEventSequence = 0;
        }

		/// <summary>
		/// The people serializer takes the app token, the login response Key as the user id, and
		/// the engage URL. The sender follows the Mock setting.
		/// </summary>
		private IAnalyticsManager SetupPeopleAnalyticsManager(BKAnalyticsConfiguration configuration)
        {
            var analyticsManager = new AnalyticsManager();
            var serializer = new JdpAnalyticsPeopleSerializer(configuration.MixPanelAppToken,
				SessionModel.LastLoginResponse.Key, configuration.JDPEngageURL);
            var sender = CreateJdpAnalyticsSender(configuration);
            
            // Setup batcher
            IEventBatcher batcher = GetBatcher();

            analyticsManager.AddAnalyticsPipe(batcher, serializer, sender);
            return analyticsManager;
        }

		/// <summary>
		/// Uses the login response Key as the distinct id, whereas the anonymous pipeline passes
		/// none.
		/// </summary>
		private IAnalyticsManager SetupInSessionAnalyticsManager(BKAnalyticsConfiguration configuration)
        {
            var analyticsManager = new AnalyticsManager();
            AddDefaultAnalyticsPipeline(analyticsManager, configuration, SessionModel.LastLoginResponse.Key);
            return analyticsManager;
        }

		/// <summary>
		/// The default pipeline is added only when the anonymous tracking URL or token is empty.
		/// When both are set, the manager is returned with no pipe added.
		/// </summary>
		private IAnalyticsManager SetupAnonymousAnalyticsManager(BKAnalyticsConfiguration configuration)
        {
            var analyticsManager = new AnalyticsManager();
			
			if (String.IsNullOrEmpty(configuration.AnonymousTrackingUrl) || String.IsNullOrEmpty(configuration.AnonymousTrackingToken))
			{
				AddDefaultAnalyticsPipeline(analyticsManager, configuration);
			} 
			
            return analyticsManager;
        }

		/// <summary>
		/// distinctId is null for anonymous tracking. The configured track URL is passed to both
		/// URL parameters of the serializer settings.
		/// </summary>
		private void AddDefaultAnalyticsPipeline(IAnalyticsManager targetManager, BKAnalyticsConfiguration configuration, string distinctId = null)
        {
            var serializer = new JdpAnalyticsSerializer();
			serializer.SetSettings(distinctId, configuration.MixPanelAppToken,
			                       configuration.JDPTrackURL, configuration.JDPTrackURL);

			var sender = CreateJdpAnalyticsSender(configuration);
            
            // Setup batcher
			IEventBatcher batcher = GetBatcher();

			targetManager.AddAnalyticsPipe(batcher, serializer, sender);
        }

        /// <summary>
        /// Uses a FacebookAnalyticsSerializer, and the sender chosen by
        /// CreateFacebookAnalyticsSender, behind its own batcher.
        /// </summary>
        private IAnalyticsManager SetupFacebookAnalyticsManager(BKAnalyticsConfiguration configuration)
        {
            var analyticsManager = new AnalyticsManager();
            
            // Setup batcher
            IEventBatcher batcher = GetBatcher();

            var serializer = new FacebookAnalyticsSerializer();

            var sender = CreateFacebookAnalyticsSender(configuration);

            analyticsManager.AddAnalyticsPipe(batcher, serializer, sender);
            return analyticsManager;
        }
        
        /// <summary>
        /// Uses a BKAppsFlyerAnalyticsSerializer, and the sender chosen by
        /// CreateAppsFlyerAnalyticsSender, behind its own batcher.
        /// </summary>
        private IAnalyticsManager SetupAppsFlyerAnalyticsManager(BKAnalyticsConfiguration configuration)
        {
            var analyticsManager = new AnalyticsManager();
            
            // Setup batcher
            IEventBatcher batcher = GetBatcher();

            var serializer = new BKAppsFlyerAnalyticsSerializer();

            var sender = CreateAppsFlyerAnalyticsSender(configuration);

            analyticsManager.AddAnalyticsPipe(batcher, serializer, sender);
            return analyticsManager;
        }

        /// <summary>
        /// When configuration.Mock is set, each of the three sender factories returns a
        /// LogAnalyticsSender labelled with its AnalyticType instead of a real sender.
        /// </summary>
        private IAnalyticsSender CreateFacebookAnalyticsSender(BKAnalyticsConfiguration configuration)
        {
            if (configuration.Mock)
            {
                return new LogAnalyticsSender(AnalyticType.Facebook.ToString());
            }

            return new FacebookSender(FacebookManager);
        }
        
        private IAnalyticsSender CreateAppsFlyerAnalyticsSender(BKAnalyticsConfiguration configuration)
        {
            if (configuration.Mock)
            {
                return new LogAnalyticsSender(AnalyticType.Appsflyer.ToString());
            }

            return new BKAppsFlyerAnalyticsSender(AppsflyerManager);
        }

        private IAnalyticsSender CreateJdpAnalyticsSender(BKAnalyticsConfiguration configuration)
        {
            if (configuration.Mock)
            {
                return new LogAnalyticsSender(AnalyticType.Jdp.ToString());
            }

            return new JdpAnalyticsSender();
        }

        /// <summary>
        /// Each pipeline gets a separate batcher instance configured with MaxBatchSize 5 and
        /// MaxBatchTimeout 10.0.
        /// </summary>
        private IEventBatcher GetBatcher()
        {
            var batcher = new AnalyticsEventBatcher();
            batcher.SetupBatcher(new BatcherConfig
            {
                MaxBatchSize = 5,
                MaxBatchTimeout = 10.0f
            });
            return batcher;
        }

		/// <summary>
		/// Logs an error and returns false when a travel is already active, which makes BeginTravel
		/// skip its start event. Otherwise it starts fresh statistics.
		/// </summary>
		private bool InternalBeginTravel()
        {
            if (IsInTravel)
            {
                _logger.Log("Trying to begin travel when already in travel", LogLevelType.Error);
                return false;
            }

            _travelStatistics = new BKTravelStatistics();
            IsInTravel = true;
            return true;
        }

        /// <summary>
        /// SessionLength is Unity unscaled time minus the statistics StartTime, rounded. For
        /// example, 125.6 minus 5.2 gives 120.4, which rounds to 120. Landmark counts of zero are
        /// sent as null rather than 0, and the pool balances are cast to int.
        /// </summary>
        private void SendEndSessionEvent()
        {
            int sessionLength = Mathf.RoundToInt(Time.unscaledTime - SessionStatistics.StartTime);
            
            var endSessionEvent = new BKAnalyticsEventSessionEnd
            {
                TotalRollsInSession = SessionStatistics.TotalRollsInSession,
                Throws = SessionStatistics.TotalThrowsInSession,
                MaxMultiplierUsed = SessionStatistics.MaxMultiplierUsed,
                MultiplierRollsUsed = SessionStatistics.MultiplierRollsUsed,
                MultipliersDistribution = SessionStatistics.MultipliersDistribution,
                TotalCashEarned = SessionStatistics.TotalEarned.Cash,
                TotalGemsEarned = SessionStatistics.TotalEarned.PremiumCurrency,
                TotalCoinsEarned = SessionStatistics.TotalEarned.Keys,
                TotalBunnyGivenCoins = SessionStatistics.TotalEarnedFromPopulation.Keys,
                TotalBunnyGivenGems = SessionStatistics.TotalEarnedFromPopulation.PremiumCurrency,
                TotalBunnyGivenRolls = SessionStatistics.TotalEarnedFromPopulation.Energy,
                TotalBunnyClaimsCoins = SessionStatistics.TotalBunnyCoinClaims,
                TotalBunnyClaimsGems = SessionStatistics.TotalBunnyGemClaims,
                TotalBunnyClaimsRolls = SessionStatistics.TotalBunnyEnergyClaims,
                PoliceAmountStart = SessionStatistics.PoliceAmountStart,
                SessionLength = sessionLength,
                VideoOfferComplete = SessionStatistics.VideoOffersCompleted,
                VideoOfferRequested = SessionStatistics.VideoOffersRequested,
                VideoOfferAvailable = SessionStatistics.VideoOffersCompleted,
                CoinsUsedInSession = SessionStatistics.TotalUsed.Keys,
                CashUsedInSession = SessionStatistics.TotalUsed.Cash,
                GemsUsedInSession = SessionStatistics.TotalUsed.PremiumCurrency,
                RollsAmountStart = SessionStatistics.RollsAmountStart,
                TotalCoinsEarnedPiggyBankPass = SessionStatistics.TotalCoinsEarnedPiggyBankPass,
                TotalCoinsEarnedPiggyBankLand = SessionStatistics.TotalCoinsEarnedPiggyBankLand,
                TotalGemsEarnedTownHallPass = SessionStatistics.TotalGemsEarnedTownHallPass,
                TotalGemsEarnedTownHallLand = SessionStatistics.TotalGemsEarnedTownHallLand,
                IsInJail = PlayerModel.IsInJail,
                TriggeredBy = _currentSessionTriggeredBy,
                IDFA = JellyAdIdentifierUtil.GetAdvertisingIdentifier(),
                TotalCoinsEarnedLandmarkLand = SessionStatistics.TotalResourcesEarnedLandmarkLand.Keys == 0 ? null : (int?)SessionStatistics.TotalResourcesEarnedLandmarkLand.Keys,
                TotalLandmarksBought = SessionStatistics.TotalLandmarksBought == 0 ? null : (int?)SessionStatistics.TotalLandmarksBought,
                TotalLandmarksRemoved = SessionStatistics.TotalLandmarksRemoved == 0 ? null : (int?)SessionStatistics.TotalLandmarksRemoved,
                TotalLandmarksUsed = SessionStatistics.TotalLandmarksUsed == 0 ? null : (int?)SessionStatistics.TotalLandmarksUsed,
                TotalRollsEarnedLandmarkLand =  SessionStatistics.TotalResourcesEarnedLandmarkLand.Energy == 0 ? null : (int?)SessionStatistics.TotalResourcesEarnedLandmarkLand.Energy,
                BunniesPoolBalanceCoins = (int)PopulationService.ServerSyncedCollectiblePool.Keys,
                BunniesPoolBalanceGems = (int)PopulationService.ServerSyncedCollectiblePool.PremiumCurrency,
                BunniesPoolBalanceRolls = (int)PopulationService.ServerSyncedCollectiblePool.Energy,
                LandmarkPolice = IsLandmarkPoliceOnBoard(),
                TotalGemsUsedRefreshPolice = SessionStatistics.TotalGemsUsedRefreshPolice,
                TotalBricksCollected = SessionStatistics.TotalBricksCollected,
                DoublesByMultiplier = SessionStatistics.DoublesByMultiplier,
                TournamentPointsDistribution = SessionStatistics.TournamentPointsDistribution,
				RollsCapacity =  PlayerModel.FinalMaxEnergy,
				RollsRegenrationAmount = LoginSettingsModel.EnergySettings.EnergyRefillAmount,
				RollsRegenrationTime = LoginSettingsModel.EnergySettings.EnergyRefillDurationInSeconds / 60,
				PoliceCap =  BoardModel.CopCapacity,
                TotalCoinsEarnedInMiniGame = SessionStatistics.TotalCoinsEarnedInMiniGame,
                TotalGemsEarnedInMiniGame = SessionStatistics.TotalGemsEarnedInMiniGame,
                TotalRollsEarnedInMiniGame = SessionStatistics.TotalRollsEarnedInMiniGame,
                TotalMiniGameInSession = SessionStatistics.TotalMiniGamesInSession,
                MonstersKilled = SessionStatistics.TotalMiniGamesCompletedInSession,
                QuestsCompleted = SessionStatistics.TotalQuestsDone
            };

            // Sent while IsInSession is still true, so it goes out immediately instead of being
            // queued.
            SendSessionEvent(endSessionEvent);
        }

        /// <summary>
        /// The inviter is the first entry of MyInviters, or null when there are none. The remaining
        /// fields snapshot the jail state, pool balances, energy settings and police capacity at
        /// the moment of sending.
        /// </summary>
        private void SendSessionStartEvent()
        {
            string inviterPublicId = null;
            if (!SessionModel.LastLoginResponse.MyInviters.IsNullOrEmpty())
            {
                inviterPublicId = SessionModel.LastLoginResponse.MyInviters.GetFirst();
            }
            
            var sessionStartEvent = new BKAnalyticsEventSessionStart
            {
                TriggeredBy = _currentSessionTriggeredBy,
				IsInJail = PlayerModel.IsInJail,
				IDFA = JellyAdIdentifierUtil.GetAdvertisingIdentifier(),
                InviterRemoteUserID = inviterPublicId,
                QualitySettingType = QualitySettingsService.CurrentQualitySetting,
                BunniesPoolBalanceCoins = (int)PopulationService.ServerSyncedCollectiblePool.Keys,
                BunniesPoolBalanceGems = (int)PopulationService.ServerSyncedCollectiblePool.PremiumCurrency,
                BunniesPoolBalanceRolls = (int)PopulationService.ServerSyncedCollectiblePool.Energy,
                LandmarkPolice = BoardModel.PathTiles.Any(pathTile => pathTile.PathTile.CopType.HasValue && pathTile.PathTile.CopType.Value == CopType.LandmarkCop),
                RollsCapacity =  PlayerModel.FinalMaxEnergy,
				RollsRegenrationAmount = LoginSettingsModel.EnergySettings.EnergyRefillAmount,
				RollsRegenrationTime = LoginSettingsModel.EnergySettings.EnergyRefillDurationInSeconds / 60,
				PoliceCap = BoardModel.CopCapacity
            };

            // Server-supplied start properties are registered as dynamic super properties before
            // the event is sent.
            PopulateSessionStartEvent(sessionStartEvent);

            SendSessionEvent(sessionStartEvent);
        }

        private void PopulateSessionStartEvent(BKAnalyticsEventSessionStart sessionStartEvent)
        {
	        foreach (var sessionProperty in _sessionStartProperties)
	        {
		        sessionStartEvent.RegisterDynamicSuperProperty(sessionProperty.Key, sessionProperty.Value);
	        }
        }

		/// <summary>
		/// isInvitedFriend is true only for a Revenge travel to a board owner who is not in the
		/// friends list.
		/// </summary>
		private void SendStartTravel(TravelType travelType, bool isSuggested = false)
        {
	        var travelNumber = SessionModel.TravelNumber;
	        var progressionLevel = BoardModel.ProgressionLevel;
			var remoteUserPoliceCount = GetRemoteUserPoliceCount();
	        var isInvitedFriend = travelType == TravelType.Revenge && !FriendsManagementService.IsFriend(BoardModel.BoardOwner);
            var travelStart = new BKAnalyticsEventTravelStart(travelNumber,
		        travelType, 
		        BoardModel.BoardOwner, 
		        progressionLevel,
		        remoteUserPoliceCount,
		        isSuggested,
		        isInvitedFriend);
			
			SendSessionEvent(travelStart);
        }

        /// <summary>
        /// TravelDuration is whole seconds from StartTime to DateTime.Now, truncated, so 90.9
        /// seconds becomes 90. The piggy-bank fields are set only when the statistics hold a value
        /// for them.
        /// </summary>
        private void SendEndTravelEvent(bool isPaused)
	    {
	        var travelNumber = SessionModel.TravelNumber;
	        var travelDuration = (int)(DateTime.Now - TravelStatistics.StartTime).TotalSeconds;

            var travelEnd = new BKAnalyticsEventTravelEnd(travelNumber)
            {
                TravelRolls = TravelStatistics.TotalRolls,
                RemoteUserId = BoardModel.BoardOwner.PublicPlayerId,
                RemotePLevel = BoardModel.ProgressionLevel,
                TriggeredBy = CardContext.GetAnalyticsTriggeredBy(),
                TotalCoinsEarned = TravelStatistics.TotalEarned.Keys,
                TotalCashEarned = TravelStatistics.TotalEarned.Cash,
                TotalGemsEarned = TravelStatistics.TotalEarned.PremiumCurrency,
                TravelEnterJail = TravelStatistics.EnteredJail,
                RemoteUserPoliceBalance = GetRemoteUserPoliceCount(),
                TravelDuration = travelDuration,
                TravelPaused = isPaused,
                TotalAttacks = TravelStatistics.TotalAttacks,
                TotalTakeOvers = TravelStatistics.TotalOccupied,
                BuildingsDestroyed = TravelStatistics.TotalDestroyed,
                BuildingsDamaged = TravelStatistics.TotalDamaged,
                TravelIncomeBonus = TravelStatistics.BonusPercentages,
                JailedAmount = TravelStatistics.JailedAmount,
                TotalLandmarksOwned = TravelStatistics.TotalLandmarksOwned == 0 ? null : (int?) TravelStatistics.TotalLandmarksOwned,
                TotalLandmarksDestroyed = TravelStatistics.TotalLandmarksDestroyed == 0 ? null : (int?)TravelStatistics.TotalLandmarksDestroyed,
                TotalLandmarksDamaged = TravelStatistics.TotalLandmarksDamaged == 0 ? null : (int?)TravelStatistics.TotalLandmarksDamaged,
                TournamentPointsDistribution = TravelStatistics.TournamentPointsDistribution
            };

            travelEnd.GemsPaidInJail = TravelStatistics.GemsPaidInJail.PremiumCurrency;
            
            if (TravelStatistics.PiggyBankScore.HasValue)
            {
                travelEnd.TravelPiggyBankScore = TravelStatistics.PiggyBankScore.Value;
            }
            
            if (TravelStatistics.PiggyBankGain.HasValue)
            {
                travelEnd.TravelPiggyBankEarned = TravelStatistics.PiggyBankGain.Value.Keys;
            }

            SendSessionEvent(travelEnd);
	    }

        /// <summary>
        /// Fills the device fields: operating system, Unity platform, unique device id and bundle
        /// version.
        /// </summary>
        private void CommonPopulateAnonymousEvent(BaseBKAnalyticsEvent bkAnalyticsEvent)
        {
	        bkAnalyticsEvent.OperatingSystem = SystemInfo.operatingSystem;
			bkAnalyticsEvent.ApplicationPlatform = Application.platform.ToString();
			bkAnalyticsEvent.UDID = SessionModel.PlayerIdentifier.UniqueDeviceId; 
			bkAnalyticsEvent.Version = ConfigurationManager.GetConfiguration<BuildConfiguration>().BundleVersion;
        }

        /// <summary>
        /// Env is set to DEV only when the NoAdmin flag is off, and is left unset otherwise.
        /// </summary>
        private void CommonPopulatePreloadingEvent(BaseBKPreloadAnalyticsEvent bkAnalyticsEvent)
        {
            bkAnalyticsEvent.FBID = SessionModel.PlayerIdentifier.FacebookId;
            bkAnalyticsEvent.TPID = SessionModel.PlayerIdentifier.ThirdPartyId;
            bkAnalyticsEvent.SessionId = SessionModel.ClientSessionNumber;
            if (!FeatureFlagsModel.NoAdmin)
            {
                bkAnalyticsEvent.Env = DEV_ENVIRONMENT;
            }
        }

        /// <summary>
        /// Adds the anonymous fields first, then session numbering, balances and state. Quest
        /// fields are added only outside the tutorial, and the Facebook id only for a live,
        /// non-cached login. AppsFlyer data and server properties are added when present, and
        /// tournament data comes last.
        /// </summary>
        private void CommonPopulateSessionEvent(BaseBKAnalyticsSessionEvent bkAnalyticsEvent, bool setEventTime=true)
        {
            CommonPopulateAnonymousEvent(bkAnalyticsEvent);
            
			// Pre-increment, so after a reset the first event of a session gets number 1.
			bkAnalyticsEvent.EventNumber = ++_sessionEventSequence;
			bkAnalyticsEvent.SessionNumber = SessionModel.SessionNumber; 
			bkAnalyticsEvent.PlayerName = PlayerModel.Name; 
			bkAnalyticsEvent.PoliceBalance = LocalPlayerPoliceModel.PoliceCount; 
			bkAnalyticsEvent.CoinsBalance = ResourcesModel.RealKeys; 
			bkAnalyticsEvent.PopulationBalance = PlayerModel.Score; 
			bkAnalyticsEvent.GemBalance = ResourcesModel.RealPremiumCurrency;
			bkAnalyticsEvent.BunniesBalance = PopulationService.NumberOfBunnies;
			bkAnalyticsEvent.RollBalance = ResourcesModel.RealEnergy; 
			bkAnalyticsEvent.PLevel = BoardModel.OwnProgressionLevel; 
			bkAnalyticsEvent.BoardLevel = BoardModel.OwnBoardLevel; 
			bkAnalyticsEvent.LayoutId = BoardModel.OwnLayoutId; 
            bkAnalyticsEvent.IsOnTutorial = PlayerModel.IsOnTutorial;
            bkAnalyticsEvent.CurrentSale = _sessionCurrentSale;
            bkAnalyticsEvent.CurrentAvatarId = InventoryModel.InventoryData.GetAvatarName(PlayerModel.AvatarId);
            bkAnalyticsEvent.CurrentThemeId = InventoryModel.InventoryData.GetThemeData(InventoryModel.SelectedThemeId).ThemeName;
	        bkAnalyticsEvent.SaleTimeLeft = GetSaleTimeLeft();
	        bkAnalyticsEvent.TotalLandmarksInventory = GetAcquiredLandmarks();
	        bkAnalyticsEvent.TotalLandmarksUse = GetPlacedLandmarks();
            ResolveLayoutData(bkAnalyticsEvent);

            if (setEventTime)
            {
                // If the session is already closed, it already has eventTime, so keep it
                bkAnalyticsEvent.EventTime =
                    ServerTimeTranslator
                        .CurrentUtcServerTime;
            }
            
			ResolveMultiplierData(bkAnalyticsEvent);
	        // Populating this data calls QuestModel.UpdateAffordableQuestsCount, which changes
	        // quest-model state each time a session event is built.
	        ResolveUnafordableQuestData(bkAnalyticsEvent);

	        if (!PlayerModel.IsOnTutorial)
	        {
                bkAnalyticsEvent.FixesLeft = QuestModel.FixQuestsCount;
                bkAnalyticsEvent.OccupiedBuildings = BoardModel.OwnOccupiedCount;
                bkAnalyticsEvent.MeterLeft = QuestModel.ProgressionPercentage;
	        }

            if (BKFacebookService.IsLoggedIn && !BKFacebookService.IsLoggedInUsingCachedData)
            {
                bkAnalyticsEvent.FacebookUserPublicID = BKFacebookService.UserData.BusinessToken;
            }
            
            if (AppsFlyerModel.IsAppsFlyerDataSet)
            {
                CommonPopulateAppsFlyerDataToSessionEvent(bkAnalyticsEvent);
            }
            
            if (!_serverCommonProperties.IsNullOrEmpty())
            {
                CommonPopulateServerDataToSessionEvent(bkAnalyticsEvent);
            }
			ResolveTournamentData(bkAnalyticsEvent);
        }
        
		/// <summary>
		/// BricksLeft is required minus balance; 10 required with 4 held gives 6. A value of zero
		/// or below is left unset, and BricksBalance is set only when it is above 0.
		/// </summary>
		private void ResolveLayoutData(BaseBKAnalyticsSessionEvent analyticsEvent)
		{
			if (LayoutQuestService.LayoutQuestEnabled)
            {
                analyticsEvent.EndQuestActive = LayoutQuestService.LayoutQuestEnabled;
				var bricksLeft = LayoutQuestService.LayoutQuest.QuestItemsRequired - LayoutQuestService.LayoutQuest.QuestItemsBalance;
				if (bricksLeft > 0)
                {
                    analyticsEvent.BricksLeft = bricksLeft;
                }
				if (LayoutQuestService.LayoutQuest.QuestItemsBalance > 0)
                {
                    analyticsEvent.BricksBalance = LayoutQuestService.LayoutQuest.QuestItemsBalance;
                }
            } 
		}

		/// <summary>
		/// Multiplier values are recorded only when above 1, so a plain 1x is left unset. Nothing
		/// is recorded when multipliers are unavailable.
		/// </summary>
		private void ResolveMultiplierData(BaseBKAnalyticsSessionEvent analyticsEvent)
		{
			if (!MultiplierService.MultipliersAvailable)
            {
                return;
            }

            if (MultiplierService.CurrentMultiplier.Multiplier > 1)
            {
                analyticsEvent.Multiplier = MultiplierService.CurrentMultiplier.Multiplier;
            }

            MultiplierSetting maxMultiplier = MultiplierService.MaxMultiplierAvailable;
            if (maxMultiplier != null && maxMultiplier.Multiplier > 1)
            {
                analyticsEvent.MaxMultiplierAvailable = maxMultiplier.Multiplier;
            }
		}
        
		/// <summary>
		/// Filled only when a campaign is available and an active tournament service exists. The
		/// timer is whole seconds to the end, truncated.
		/// </summary>
		private void ResolveTournamentData(BaseBKAnalyticsSessionEvent analyticsEvent)
        {
	        if (TournamentCampaignService.TournamentCampaignState != TournamentCampaignStateType.NotAvailable 
	            && TournamentCampaignService.ActiveTournamentService != null)
	        {
				analyticsEvent.TournamentId = TournamentCampaignService.ActiveTournamentService.TrialId;
				analyticsEvent.TournamentPoints = (int)TournamentCampaignService.ActiveTournamentPlayerScore;
				analyticsEvent.TournamentTimer = (int)TournamentCampaignService.ActiveTournamentService.TimeToEnd.TotalSeconds;
			}
		}

        /// <summary>
        /// CoinsToNextUnaffordableUpgrade is price minus ResourcesModel.Keys; a price of 500 with
        /// 320 keys gives 180. Nothing is set when the model reports no unaffordable quest.
        /// </summary>
        private void ResolveUnafordableQuestData(BaseBKAnalyticsSessionEvent analyticsEvent)
        {
	        QuestModel.UpdateAffordableQuestsCount();
	        var cheapestQuest = QuestModel.CheapestUnaffordableQuest;
	        if (cheapestQuest == null)
	        {
		        return;
	        }

	        analyticsEvent.NextUnaffordableUpgradePrice = cheapestQuest.Price.Keys;
	        analyticsEvent.NextUnaffordableUpgradeType = cheapestQuest.QuestType.AnalyticEventName();
	        analyticsEvent.CoinsToNextUnaffordableUpgrade = analyticsEvent.NextUnaffordableUpgradePrice - ResourcesModel.Keys;
        }

        /// <summary>
        /// Counts placed landmarks, returning null instead of 0.
        /// </summary>
        private int? GetPlacedLandmarks()
        {
	        var placedLandmarks = LandmarkService.Landmarks.Count(landmark => landmark.IsPlaced);
	        return placedLandmarks == 0 ? null : (int?)placedLandmarks;
        }
        
		/// <summary>
		/// Counts owned landmarks, returning null instead of 0.
		/// </summary>
		private int? GetAcquiredLandmarks()
        {
	        var acquiredLandmarks = LandmarkService.Landmarks.Count(landmark => landmark.IsOwned);
	        return acquiredLandmarks == 0 ? null : (int?)acquiredLandmarks;
        }

		/// <summary>
		/// Returns 0 when sale settings are missing, the sale is disabled or its timer is hidden.
		/// Otherwise it returns the seconds left, clamped so a sale past its end gives 0 rather
		/// than a negative number.
		/// </summary>
		private int GetSaleTimeLeft()
		{
			var saleSetting = LoginSettingsModel.LoginSettings.SaleSettings;
			var isSaleTimeSet = saleSetting != null && saleSetting.SaleEnabled && saleSetting.ShowSaleTimer;
			if(isSaleTimeSet)
			{
				return Mathf.Max((int) LoginSettingsModel.TimeToSaleEnd().TotalSeconds, 0);
			}
			return 0;
		}

        /// <summary>
        /// Joins the non-empty popup ids of sequential promotions, then the sale id, with "+". For
        /// example, promotions "A" and "B" with sale "S" give "A+B+S". An empty result is returned
        /// as null.
        /// </summary>
        private string GetCurrentSale()
        {
            var sale = new List<string>();

            var sequentialSales = PromotionManager.SequentialPromotions;
            if (!sequentialSales.IsNullOrEmpty())
            {
                foreach (var sequentialSale in sequentialSales)
				{
				    if (!string.IsNullOrEmpty(sequentialSale.Data.PromoPopupID))
                    {
                        sale.Add(sequentialSale.Data.PromoPopupID);
                    }
                }
            }

            var saleSetting = LoginSettingsModel.LoginSettings.SaleSettings;
			var isSaleSet = saleSetting != null && saleSetting.SaleEnabled && !saleSetting.SaleID.IsNullOrEmpty();
            if (isSaleSet)
            {
                sale.Add(saleSetting.SaleID);
            }

            var retVal = string.Join("+", sale.ToArray());
            return retVal.IsNullOrEmpty() ? null : retVal;
        }

        /// <summary>
        /// Registers each stored server property as a dynamic super property on the event.
        /// </summary>
        private void CommonPopulateServerDataToSessionEvent(BaseBKAnalyticsSessionEvent bkAnalyticsEvent)
        {
            foreach (var commonProperty in _serverCommonProperties)
            {
                bkAnalyticsEvent.RegisterDynamicSuperProperty(commonProperty.Key, commonProperty.Value);
            }
        }
        
        /// <summary>
        /// Copies the AppsFlyer id, organic flag and media source, then registers every attribution
        /// entry as a dynamic super property.
        /// </summary>
        private void CommonPopulateAppsFlyerDataToSessionEvent(BaseBKAnalyticsSessionEvent bkAnalyticsEvent)
        {
            var appsFlyerData = AppsFlyerModel.GetAppsFlyerData();
            bkAnalyticsEvent.AppsFlyerId = appsFlyerData.AppsFlyerId;
            bkAnalyticsEvent.IsOrganic = appsFlyerData.IsOrganic;
            bkAnalyticsEvent.AdsMediaSource = GetMediaSource();
            // set attribution dynamic props
            foreach (var keyValuePair in appsFlyerData.AttributionData)
            {
                bkAnalyticsEvent.RegisterDynamicSuperProperty(keyValuePair.Key, keyValuePair.Value);
            }
        }
        
        /// <summary>
        /// Null pipelines are skipped, so this is usable before a session starts or after it ends.
        /// </summary>
        private void FlushManagers(params IAnalyticsManager[] analyticsManagers)
        {
            foreach (var manager in analyticsManagers)
            {
                manager?.SubmitAllPendingEvents();
            }
        }

        /// <summary>
        /// The token is transformed only when it is non-empty; otherwise the previous value
        /// remains. The game id is overwritten on every call, even with an empty value.
        /// </summary>
        private void LoadAnonymousTrackingData(BKAnalyticsConfiguration configuration)
        {
	        if (!string.IsNullOrEmpty(configuration.AnonymousTrackingToken))
	        {
		        _cloudAnalyticsAuthenticationToken =
			        HashingUtils.BaseUnhash(configuration.AnonymousTrackingToken);
	        }
            _cloudAnalyticsGameId = configuration.AnonymousTrackingGameId;
        }
        
        /// <summary>
        /// TryGetValue leaves mediaSource null when the attribution data has no media-source entry.
        /// </summary>
        private string GetMediaSource()
        {
            string mediaSource;
            AppsFlyerModel.GetAppsFlyerData().AttributionData.TryGetValue(MEDIA_SOURCE_KEY, out mediaSource);
            return mediaSource;
        }
        
	    /// <summary>
	    /// Counts police on the board currently loaded in BoardModel. During travel that board
	    /// belongs to the remote user.
	    /// </summary>
	    private int GetRemoteUserPoliceCount()
	    {
			var policeCount = BoardUtils.GetPoliceCount(BoardModel.BoardData);
            return policeCount;
		}
	    
        /// <summary>
        /// True when any path tile carries a landmark cop.
        /// </summary>
        private bool IsLandmarkPoliceOnBoard()
        {
	        return BoardModel.PathTiles.Any(pathTile =>
		        pathTile.PathTile.CopType.HasValue && pathTile.PathTile.CopType.Value == CopType.LandmarkCop);
        }
    }
}
