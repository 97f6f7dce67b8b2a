/*
 * Applies a successful login response to the client's models and services, then builds the
 * player's board and runs the opening sequence. InternalExecute retains the command and sets
 * server time, player data and the energy timer. It then either releases early, when a tutorial
 * login is still to come, or enters CreateBoardFlow. CreateBoardFlow preloads theme bundles and
 * layouts, initializes features in a fixed order, reports full progress and releases. When
 * BoardCreationFinishedSignal fires, PostBoardCreationFlow sets up camera, jail and quests, and
 * OnBoardCreationFinished starts a coroutine that later resumes unfinished flows and shows startup
 * popups. Every value is read from LoginContext.LoginResponse.
 */
namespace BoardKings.Game.StartupSequence.Commands
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;
    using DataObjects.Player.Data.News;
    using Analytics;
    using Analytics.Events.Preloading;
    using Board;
    using Board.Data;
    using Board.Services;
    using Board.Signals;
    using Building;
    using Building.Damage;
    using Building.Signals;
    using Challenge;
    using Dice.Signals;
    using Logs;
    using External.Facebook;
    using BK.FriendConnector;
    using Game.Communication;
    using Game.Signals;
    using GameCamera;
    using GameSettings;
    using Gatcha;
    using GUI.Leaderboard.Communication;
    using GUI.News.Signals;
    using GUI.Popup;
    using GUI.Popup.Signals;
    using GUI.SelectTheme;
    using Inventory;
    using Inventory.Signals;
    using MideRel.Extensions;
    using MideRel.InfraClient.Logging;
    using MideRel.Logs;
    using MideRel.Utils;
    using LayoutTransition;
    using Layouts;
    using Landmarks;
    using LoginSettings;
    using Occupy;
    using PartyMode;
    using Player;
    using Player.Signals;
    using Police;
    using Population;
    using Progression;
    using Promotion;
    using Quests;
    using Quests.Signals;
    using Services;
    using Steal;
    using Steal.Signals;
    using RemoteEventService;
    using Themes;
    using Themes.ContentData;
    using Themes.Signals;
    using Timing;
    using Timing.Timer;
    using Tournament;
    using TrainSystem.Signals;
    using Twitter;
    using Twitter.Popup;

    using Economy;
    using BoardKings.Utils.StrangeIoc.ApplicationLifecycle.Signals;

    using UnityEngine;

    using strange.extensions.injector.api;

    using Fabric.Crashlytics;

    using RSG;

    using strange.extensions.signal.api;

    using Game.StartupSequence.Signals;

    /// <summary>
    /// Startup step that runs once the login response is in LoginContext; it stays retained across
    /// the asynchronous preload so the sequence waits for it.
    /// </summary>
    public class PostLoginCommand : BaseStartupCommand
    {
        private const string LOGGER_PREFIX = "PostLoginCommand";
        private const string CRASHLYTICS_PUBLIC_ID_KEY = "PlayerPublicId";

        /// <summary>
        /// Created in Initialize, so it exists before InternalExecute logs anything.
        /// </summary>
        private IJellyLogger _logger;
        /// <summary>
        /// Guards OnTrialInitialized so the tournament response handler is attached once, even when
        /// both the tournament and the challenge turn out to be available.
        /// </summary>
        private bool _registeredTournamentHandler;

        [Inject]
        public ILocalPlayerPoliceModel LocalPlayerPoliceModel { get; private set; }

        [Inject]
        public IServerTimeTranslator ServerTimeTranslator { get; private set; }

        [Inject]
        public IBKLoadingService LoadingService { get; private set; }

        [Inject]
        public IPlayerModel PlayerModel { get; set; }

        [Inject]
        public IResourcesModel ResourcesModel { get; set; }

        [Inject]
        public IBoardModel BoardModel { get; set; }

        [Inject]
        public IQuestModel QuestModel { get; set; }

        [Inject]
        public IInventoryModel InventoryModel { get; private set; }

        [Inject]
        public IProgressionService ProgressionService { get; private set; }

        [Inject]
        public IPopulationService PopulationService { get; private set; }

        [Inject]
        public ILoginSettingsModel LoginSettingsModel { get; private set; }

        [Inject]
        public IKingStealModel KingStealModel { get; private set; }

        [Inject]
        public IVendingMachineModel VendingMachineModel { get; private set; }

        [Inject]
        public IGameSettingsModel GameSettingsModel { get; private set; }

        [Inject]
        public IBKFacebookService BKFaceBookService { get; private set; }

        [Inject]
        public ILandmarkService LandmarkService { get; private set; }

        [Inject]
        public ITransitionSequenceService TransitionSequenceService { get; private set; }

        [Inject]
        public IMultiplierService MultiplierService { get; private set; }

        [Inject]
        public IPartyModeService PartyModeService { get; private set; }

        [Inject]
        public JailPlayerInstantSignal JailPlayerInstantSignal { get; set; }

        [Inject]
        public BoardCreationFinishedSignal BoardCreationFinishedSignal { get; set; }

        [Inject]
        public QuestDataChangedSignal QuestDataChangedSignal { get; private set; }

        [Inject]
        public PiggyBankAttackedSignal PiggyBankAttackedSignal { get; set; }

        [Inject]
        public PlayerDataChangedSignal PlayerDataChangedSignal { get; set; }

        [Inject]
        public BoardDataLoadedSignal BoardDataLoadedSignal { get; set; }

        [Inject]
        public OwnBoardDataInitializedSignal OwnBoardDataInitializedSignal { get; private set; }

        [Inject]
        public PresentThemeSelectionSignal PresentThemeSelectionSignal { get; private set; }

        [Inject]
        public InventoryDataChangedSignal InventoryDataChangedSignal { get; private set; }

        [Inject]
        public DiceIdChangedSignal DiceIdChangedSignal { get; set; }

        [Inject]
        public IGameCameraService GameCameraService { get; private set; }

        [Inject]
        public StartStealFlowSignal StartStealFlowSignal { get; private set; }

        [Inject]
        public LoadNewsSignal LoadNewsSignal { get; set; }

        [Inject]
        public StartTravelToRemoteBoardTrainSequenceSignal StartTravelToRemoteBoardTrainSequenceSignal { get; private set; }

        [Inject]
        public DisplayLoginRewardsSignal DisplayLoginRewardsSignal { get; private set; }

        [Inject]
        public SelfFocusPlayerSignal SelfFocusPlayerSignal { get; private set; }

        [Inject]
        public KickOffInitializeBoardSignal KickOffInitializeBoardSignal { get; private set; }

        [Inject]
        public ShowPopupSignal ShowPopupSignal { get; private set; }

        [Inject]
        public LoadedGameVisibleSignal LoadedGameVisibleSignal { get; private set; }

        [Inject]
        public ContextBeingDestroyedSignal ContextBeingDestroyedSignal { get; private set; }

        [Inject]
        public IBKLoggingService BKLoggingService { get; private set; }

        [Inject]
        public IGameServerMediatorService GameServerMediatorService { get; private set; }

        [Inject]
        public ITournamentResponseHandler TournamentResponseHandler { get; private set; }

        [Inject]
        public IPromotionManager PromotionManager { get; set; }

        [Inject]
        public ITournamentCampaignService TournamentCampaignService { get; private set; }

        [Inject]
        public IChallengeService ChallengeService { get; private set; }

        [Inject]
        public IDamageService DamageService { get; private set; }

        [Inject]
        public IOccupyService OccupyService { get; private set; }

        [Inject]
        public ILandingQuestManager LandingQuestManager { get; private set; }

        [Inject]
        public ITwitterShareFlowManager TwitterShareFlowManager { get; private set; }

        [Inject]
        public IThemeAssetsProvider ThemeAssetsProvider { get; private set; }

        [Inject]
        public IFriendsManagementService FriendsManagementService { get; private set; }

        [Inject]
        public ILayoutProvider LayoutProvider { get; private set; }

        [Inject]
        public IBuildingResourceProvider BuildingResourceProvider { get; private set; }

        [Inject]
        public ILayoutQuestServiceUpdator LayoutQuestServiceUpdator { get; private set; }

        /// <summary>
        /// Runs after injection, so BKLoggingService is already set when the logger is requested.
        /// </summary>
        [PostConstruct]
        public void Initialize()
        {
            _logger = BKLoggingService.GetLogger(LOGGER_PREFIX);
        }

        /// <summary>
        /// Works in two phases: synchronous setup of time, player, resources, progression and login
        /// settings, then CreateBoardFlow. When forceFail is true only the analytics start event is
        /// sent.
        /// </summary>
        protected override void InternalExecute(bool forceFail)
        {
            // Keeps the command alive past this call; Release is called either on the tutorial
            // skip path or at the end of the preload continuation.
            Retain();
            ReportStartToAnalytics();

            if (forceFail)
            {
                return;
            }

            ApplyCrashlyticsData();
            ApplyInfraData();

            // The server timestamp arrives in ticks and is converted to seconds for the time
            // translator, while the tick form is kept for the energy arithmetic below.
            var serverTimestamp = TimestampUtil.GetSecondsFromTicks(LoginContext.LoginResponse.ServerTimestamp);
            var lastReceivedEnergyTimestamp = LoginContext.LoginResponse.Player.LastReceivedEnergyTimestamp;
            var serverTimestampInTicks = LoginContext.LoginResponse.ServerTimestamp;
            // A zero ServerTimestamp means the server sent only DateTime fields, so all three
            // values are recomputed from ServerTime and LastReceivedEnergyTime after conversion to
            // UTC.
            var isLegacyMode = LoginContext.LoginResponse.ServerTimestamp == 0;
            if (isLegacyMode)
            {
                _logger.Log("Running in DateTime legacy mode!", LogLevelType.Warn);

                var serverTimeUtc = LoginContext.LoginResponse.ServerTime.ToUniversalTime();
                serverTimestamp = TimestampUtil.GetUnixTimestampInSecondsFromUtcDateTime(serverTimeUtc);
                lastReceivedEnergyTimestamp = TimestampUtil.GetUnixTimestampInTicksFromUtcDateTime(LoginContext.LoginResponse.Player.LastReceivedEnergyTime);
                serverTimestampInTicks = TimestampUtil.GetUnixTimestampInTicksFromUtcDateTime(serverTimeUtc);
            }

            // Set before any model is filled, so anything that reads server time during the
            // following initialization sees the login time.
            ServerTimeTranslator.SetCurrentServerTimestamp(serverTimestamp);

            // Subscribed before board creation begins, so the opening sequence coroutine starts on
            // the first BoardCreationFinishedSignal dispatch; AddOnce detaches it after that one
            // call.
            BoardCreationFinishedSignal.AddOnce(OnBoardCreationFinished);

            // Player data, score and resources are applied before CreateBoardFlow, because later
            // steps read from PlayerModel, such as IsOnTutorial, AvatarId and PublicPlayerId.
            PlayerModel.SetPlayerData(LoginContext.LoginResponse.Player, LoginContext.LoginResponse.CurrentEnergySettings);
            PlayerModel.SetHighestScore(LoginContext.LoginResponse.HighestPlayerScore);
            ResourcesModel.InitPlayerResources(LoginContext.LoginResponse.Player);

            ProgressionService.InitializeProgressBarData(LoginContext.LoginResponse);

            // The difference is taken in ticks and then converted; for example, if the last refill
            // was 90 seconds before the server time, the timer gets 90 as elapsed seconds together
            // with the refill duration from the energy settings.
            var secondsSinceLastEnergyRefill = TimestampUtil.GetSecondsFromTicks(serverTimestampInTicks - lastReceivedEnergyTimestamp);
            var energyRefillDurationInSeconds = LoginContext.LoginResponse.CurrentEnergySettings.EnergyRefillDurationInSeconds;

            // Replaces any previous energy timer with one seeded from the server's view of elapsed
            // time rather than the device clock.
            PlayerModel.EnergyTimer = new PassiveCyclicTimer(secondsSinceLastEnergyRefill, energyRefillDurationInSeconds);

            InitializeLoginSettingsModel();

            // A player in the tutorial whose pre-tutorial login has not happened yet gets no board
            // here; progress is still reported as complete so loading does not stall, and the
            // command releases.
            var skipBoardCreation = LoginContext.LoginResponse.Player.IsOnTutorial && !LoginContext.PreTutorialLoginOccured;
            if (skipBoardCreation)
            {
                _logger.Log("Skipping board creation, Tutorial login will follow soon.", LogLevelType.Log);
                LoadingService.ReportProgress<PostLoginCommand>(1f);
                Release();
                return;
            }

            CreateBoardFlow();
        }

        /// <summary>
        /// Sets the infra logging player id only when that service is bound; both the
        /// missing-binding check and the null-instance check end quietly without error.
        /// </summary>
        private void ApplyInfraData()
        {
            // Checking the binding first avoids asking the injection binder for a type that was
            // never registered.
            var infraLoggingBindingExists = injectionBinder.GetBinding<IInfraLoggingService>() != null;
            if (infraLoggingBindingExists == false)
            {
                return;
            }

            var infraLoggingService = injectionBinder.GetInstance<IInfraLoggingService>();
            if (infraLoggingService == null)
            {
                return;
            }

            infraLoggingService.SetPlayerId(LoginContext.LoginResponse.Key);
        }

        /// <summary>
        /// Starts an analytics session only if none is running, so calling it again after a
        /// re-login does not open a second session.
        /// </summary>
        private void BeginAnalyticsSession()
        {
            if (!BKAnalyticsManager.IsInSession)
            {
                BKAnalyticsManager.BeginSession();
            }
        }

        /// <summary>
        /// Tags crash reports with the player's name and public id; any exception is written to the
        /// Unity console so that a crash-reporting failure never stops the login.
        /// </summary>
        private void ApplyCrashlyticsData()
        {
            var response = LoginContext.LoginResponse;
            try
            {
                Crashlytics.SetUserName(response.Player.Name);
                Crashlytics.SetKeyValue(CRASHLYTICS_PUBLIC_ID_KEY, response.Player.PublicPlayerId);
            }
            catch(Exception exception)
            {
                Debug.LogError("We caught a Crashlitycs bug " + exception);
            }   
        }

        /// <summary>
        /// The three setup calls before the preload must come first, because PreloadRequiredBundles
        /// reads theme data from InventoryModel and layouts from LayoutProvider.
        /// </summary>
        private void CreateBoardFlow()
        {
            InitializeFeatureFlags();
            InitializeInventory();
            InitializeLayoutProvider();

            // Every sub-promise inside PreloadRequiredBundles is resolved in a Finally, so this
            // continuation runs even when some bundles or layouts fail to load.
            PreloadRequiredBundles()
                .Finally(()=>
                         {
                    // Tournament login data is applied here, well before InitializeTournament
                    // further down, which builds on it.
                    InitializeTournamentLoginData();
                    DamageService.Initialize();
                    OccupyService.Initialize();
                    InitializeVendingMachine();
                    InitializeBuildingResources();
                    InitializeBoard();
                    InitializeQuests();
                    // Landmarks are initialized in two stages around StartBoardCreationProcess:
                    // settings and unlocks before the board is built, then caps and board data
                    // after.
                    LandmarkInitializeBeforeBoardReady();
                    StartBoardCreationProcess();
                    LandmarkInitializeAfterBoardReady();

                    // Announces the inventory after board and landmark setup; news loading below
                    // relies on the inventory already being applied.
                    InventoryDataChangedSignal.Dispatch();

                    // Chosen to be called after inventory is applied, because of rule with news 
                    InitializeNews();
                    InitializeSteal();
                    InitializeLandingQuest();
                    InitializeTournament();
                    InitializeChallenge();
                    ApplyGameSettings();
                    DisplayLoginRewards();
                    UseRemoteDice();
                    InitializeLeaderboards();
                    InitializeBoardIncome();
                    InitializePoliceRefreshOffer();

                    // Friend data refresh begins only after the board and every feature listed
                    // above are initialized.
                    FriendsManagementService.BeginDataUpdate();

                    // One final player-data notification once every model has been filled, so
                    // listeners see a consistent state.
                    PlayerDataChangedSignal.Dispatch();

                    // Full progress is reported only after the whole continuation ran; together
                    // with Release this lets the startup sequence move on.
                    LoadingService.ReportProgress<PostLoginCommand>(1f);

                    BeginAnalyticsSession();

                    Release();
                })
                .Catch((exception) =>
                {
                    _logger.Log("Post login error "+exception,LogLevelType.Exception);
                });
        }

        /// <summary>
        /// Passes the tournament part of the login response to the campaign service;
        /// InitializeTournament later works from this data.
        /// </summary>
        private void InitializeTournamentLoginData()
        {
            TournamentCampaignService.InitializeLoginData(LoginContext.LoginResponse.TournamentLoginData);
        }

        /// <summary>
        /// Waits for the asynchronous tournament setup and attaches the response handler only if
        /// the campaign state is not NotAvailable.
        /// </summary>
        private void InitializeTournament()
        {
            TournamentCampaignService.InitializeTournament().Then(() =>
            {
                if (TournamentCampaignService.TournamentCampaignState != Tournament.Data.TournamentCampaignStateType.NotAvailable)
                {
                    OnTrialInitialized();
                }
            });
        }

        /// <summary>
        /// Same pattern as InitializeTournament, but checks the challenge state; either path can be
        /// the one that attaches the shared handler.
        /// </summary>
        private void InitializeChallenge()
        {
            ChallengeService.InitiailizeChallenge(LoginContext.LoginResponse.ChallengeLoginData).Then(() =>
            {
                if (ChallengeService.ChallengeState != Tournament.Data.TournamentCampaignStateType.NotAvailable)
                {
                    OnTrialInitialized();
                }
            });
        }

        /// <summary>
        /// The first available tournament or challenge routes server responses to
        /// TournamentResponseHandler; later calls return at once because of the flag.
        /// </summary>
        private void OnTrialInitialized()
        {
            if (_registeredTournamentHandler)
            {
                return;
            }

            _registeredTournamentHandler = true;
            GameServerMediatorService.ResponseReceived += TournamentResponseHandler.HandleTournamentResponse;
            ContextBeingDestroyedSignal.AddOnce(RemoveTournamentHandling);
        }

        /// <summary>
        /// Runs once when the context is destroyed and detaches the handler added in
        /// OnTrialInitialized.
        /// </summary>
        private void RemoveTournamentHandling()
        {
            GameServerMediatorService.ResponseReceived -= TournamentResponseHandler.HandleTournamentResponse;
        }

        /// <summary>
        /// A missing cop offer price is stored as -1; for example, a null CopOfferPrice gives -1
        /// and a price of 50 gives 50.
        /// </summary>
        private void InitializePoliceRefreshOffer()
        {
            LocalPlayerPoliceModel.InitializePoliceRefreshOfferPrice(LoginContext.LoginResponse.CopOfferPrice.HasValue ?
                                                                     LoginContext.LoginResponse.CopOfferPrice.Value
                                                                                 : -1);
        }

        private void InitializeFeatureFlags()
        {
            FeatureFlagsModel.IsAbleToClickOnBuildingToShowLandmarks = LoginContext.LoginResponse.IsAbleToClickOnBuildingToShowLandmarks;
        }

        /// <summary>
        /// Switches dice only when the response names a remote dice index; a null value leaves the
        /// current dice unchanged.
        /// </summary>
        private void UseRemoteDice()
        {
            var remoteDiceIndex = LoginContext.LoginResponse.RemotePlayerDice;
            if (remoteDiceIndex != null)
            {
                DiceIdChangedSignal.Dispatch(remoteDiceIndex.Value);
            }
        }

        /// <summary>
        /// The global leaderboard is requested only for players outside the tutorial, according to
        /// the response's own player flag.
        /// </summary>
        private void InitializeLeaderboards()
        {
            if (!LoginContext.LoginResponse.Player.IsOnTutorial)
            {
                GameServerMediatorService.RequestLeaderboard(LeaderBoardType.Global);
            }
        }

        private void InitializeMultiplierService()
        {
            MultiplierService.Initialize(LoginContext.LoginResponse.AvailableMultiplierSettings, LoginContext.LoginResponse.MultiplierId, LoginContext.LoginResponse.MultiplierOORStrategy);
        }

        /// <summary>
        /// Called from OpeningSequence once the board is visible. The Twitter popup and the
        /// promotion popup exclude each other, while the friendship invitation is checked in either
        /// case.
        /// </summary>
        private void HandleStartupPopups()
        {
            var twitterConfiguration = ConfigurationManager.GetConfiguration<TwitterConfiguration>();
            // The Twitter text and link are overridden only once per configuration, and only if
            // the response carries a link or a text; when it does, both fields are copied, even
            // one that is empty.
            var allowOverride = !twitterConfiguration.WasOverwritten() &&
                (!string.IsNullOrEmpty(LoginContext.LoginResponse.TwitterPostUrl) || !string.IsNullOrEmpty(LoginContext.LoginResponse.TwitterPostText));

            if (allowOverride)
            {
                twitterConfiguration.MarkAsOverwritten();
                twitterConfiguration.TweetText = LoginContext.LoginResponse.TwitterPostText;
                twitterConfiguration.TweetURL = LoginContext.LoginResponse.TwitterPostUrl;
            }

            // A missing popup mode in the metadata is treated as TwitterPopupModeType.None.
            TwitterShareFlowManager.Initialize(LoginContext.LoginResponse.TwitterPopupGemsReward, LoginContext.LoginResponse.MetaData.TwitterPopupMode ?? TwitterPopupModeType.None);
            var willShowTwitterPopup = TwitterShareFlowManager.ShouldShowPopupOnEvent(TwitterPopupModeType.OnLogin);
            // When the Twitter popup takes the login slot, the first promotion is reported to
            // analytics as blocked with reason TwitterBlock.
            if (willShowTwitterPopup)
            {
                ShowTwitterSharePopup();
                SendPromotionFailEvent(PromotionFailReasonType.TwitterBlock, "Skipping Promotion because of Twitter popup");
            }
            else
            {
                InitializeAndShowPromotionPopup();
            }

            // Dispatched whenever the response names a friend-request player, whichever popup was
            // chosen above.
            ShowFriendshipInvitationPopup();
        }

        private void ShowTwitterSharePopup()
        {
            if (PlayerModel.IsOnTutorial)
            {
                return;
            }

            TwitterShareFlowManager.DisplayPopup();
        }

        /// <summary>
        /// Does nothing when there are no promotional popups. In the tutorial it reports
        /// TutorialBlock and stops; otherwise it queues every popup and shows the first.
        /// </summary>
        private void InitializeAndShowPromotionPopup()
        {
            var response = LoginContext.LoginResponse;
            if (response.PromotionalPopups.IsNullOrEmpty())
            {
                return;
            }

            if (PlayerModel.IsOnTutorial)
            {
                SendPromotionFailEvent(PromotionFailReasonType.TutorialBlock, "Skipping Promotion because of tutorial");
                return;
            }

            // The full list is handed over so the manager can show the popups one after another,
            // starting from the first one below.
            PromotionManager.InitializeSequentialPopups(response.PromotionalPopups);

            // The challenge start popup, when present, is marked reusable so it can be shown again
            // later.
            if (response.ChallengeLoginData != null && response.ChallengeLoginData.StartPopup != null)
            {
                PromotionManager.SetIsReusable(response.ChallengeLoginData.StartPopup.PromoPopupID, true);
            }

            // Shows the first promotion in the response list with the Intro trigger; the guard
            // above ensures the list has at least one entry.
            PromotionManager.ShowPromotion(LoginContext.LoginResponse.PromotionalPopups[0].PromoPopupID, PromotionTriggerByType.Intro, true);
        }

        /// <summary>
        /// Reports a skipped promotion using the first popup's id; with no promotional popups there
        /// is nothing to report and no event is sent.
        /// </summary>
        private void SendPromotionFailEvent(PromotionFailReasonType failReason, string reasonDescription)
        {
            if (!LoginContext.LoginResponse.PromotionalPopups.IsNullOrEmpty())
            {
                BKAnalyticsManager.SendPromotionFailEvent(LoginContext.LoginResponse.PromotionalPopups[0].PromoPopupID, failReason, reasonDescription);
            }
        }

        /// <summary>
        /// Shows the friendship invitation popup for the player named in the response, if there is
        /// one.
        /// </summary>
        private void ShowFriendshipInvitationPopup()
        {
            if(LoginContext.LoginResponse.FriendRequestPlayer != null)
            {
                ShowPopupSignal.Dispatch(new ShowPopupData(PopupType.FriendshipInvitation, LoginContext.LoginResponse.FriendRequestPlayer));
            }
        }

        /// <summary>
        /// The landing quest is applied only outside the tutorial and only when the response
        /// includes one.
        /// </summary>
        private void InitializeLandingQuest()
        {
            if (PlayerModel.IsOnTutorial)
            {
                return;
            }

            if(LoginContext.LoginResponse.LandingQuest == null)
            {
                return;
            }

            LandingQuestManager.UpdateLandingQuest(LoginContext.LoginResponse.LandingQuest);
        }

        private void InitializeBuildingResources()
        {
            BuildingResourceProvider.InitializePostLogin();
        }

        private void InitializeLayoutProvider()
        {
            LayoutMap layoutMap = LoginContext.LoginResponse.LayoutMap;
            LayoutProvider.Initialize(layoutMap);
        }

        /// <summary>
        /// The server push flag sets both the server-side and the local visitor notification
        /// settings, so the local choice is reset to the server value on each login.
        /// </summary>
        private void ApplyGameSettings()
        {
            var allowNotifications = LoginContext.LoginResponse.MetaData.IsPushEnabled;
            GameSettingsModel.ServerVisitorNotificationsEnabled = allowNotifications;
            GameSettingsModel.VisitorNotificationsEnabled = allowNotifications;
        }

        /// <summary>
        /// Subscribed once in StartBoardCreationProcess; runs when the board is built: camera
        /// setup, optional self focus, instant jail, then a quest refresh.
        /// </summary>
        private void PostBoardCreationFlow()
        {
            GameCameraService.InitializeCamera.Dispatch();
            // Self focus happens only when the MaxCamera feature flag is on.
            if (FeatureFlagsModel.MaxCamera)
            {
                SelfFocusPlayerSignal.Dispatch();
            }
            if (PlayerModel.IsInJail)
            {
                JailPlayerInstantSignal.Dispatch();
            }

            QuestDataChangedSignal.Dispatch();
        }

        /// <summary>
        /// The tutorial check comes first, so no login reward is shown and the context flag stays
        /// unset during the tutorial.
        /// </summary>
        private void DisplayLoginRewards()
        {
            var facebookRewards = LoginContext.LoginResponse.LoginRewards;
            if (PlayerModel.IsOnTutorial)
            {
                return;
            }

            if (facebookRewards != null)
            {
                // Recorded in LoginContext before dispatching, so later startup steps can tell
                // that a reward was shown.
                LoginContext.RecivedFacebookReward = true;
                DisplayLoginRewardsSignal.Dispatch(facebookRewards.Value);
            }
        }

        /// <summary>
        /// Copies the current king player and the rolls needed to unlock the king into the steal
        /// model.
        /// </summary>
        private void InitializeSteal()
        {
            KingStealModel.UpdateKing(LoginContext.LoginResponse.CarrotKingPlayer);
            KingStealModel.UpdateRollsToUnlock(LoginContext.LoginResponse.RollsToUnlockKing);
        }

        /// <summary>
        /// The unlock flag and unlock score are always set; the rest depends on whether the machine
        /// is unlocked and a state was sent.
        /// </summary>
        private void InitializeVendingMachine()
        {
            VendingMachineModel.IsGatchaUnlocked = LoginContext.LoginResponse.MetaData.IsVendingMachineUnlocked;
            VendingMachineModel.BunniesToUnlockAmount = LoginContext.LoginResponse.CurrentSettings.VendingMachineSettings.MinScoreToUnlockVendingMachine;

            VendingMachineState vendingMachineState = LoginContext.LoginResponse.VendingMachineState;

            // Both conditions are needed: an unlocked machine without state, or a state for a
            // locked machine, takes the else path.
            var isUnlockedWithState = VendingMachineModel.IsGatchaUnlocked && vendingMachineState != null;
            if (isUnlockedWithState)
            {
                VendingMachineModel.HandleLogin(vendingMachineState.VendingMachineBoxes,
                                                vendingMachineState.TicksToNextVendingMachineRefresh,
                                                vendingMachineState.IsFirstBoxPriceAllowed,
                                                vendingMachineState.FirstBoxPrice,
                                                vendingMachineState.VendingMachineId);
            }
            else
            {
                // Without full state, only the first-box price flag from the top level of the
                // response is kept.
                VendingMachineModel.IsGatchaFirstBoxState = LoginContext.LoginResponse.IsFirstBoxPriceAllowed;
            }
        }

        private void InitializeLoginSettingsModel()
        {
            LoginSettingsModel.Initialize(LoginContext.LoginResponse.CurrentSettings, LoginContext.LoginResponse.PassByBonuses, LoginContext.LoginResponse.CurrentEnergySettings);
        }

        private void InitializeNews()
        {
            if(!LoginContext.LoginResponse.News.IsNullOrEmpty())
            {
                LoadNewsSignal.Dispatch(LoginContext.LoginResponse.News, true);
            }
        }

        /// <summary>
        /// Applies gem-upgrade settings and the quest list, then passes the first NewLayout quest,
        /// if any, to the layout quest updater.
        /// </summary>
        private void InitializeQuests()
        {
            QuestModel.SetGemQuestStart(LoginContext.LoginResponse.CurrentSettings.UpgradeWithGemsSettings);
            QuestModel.SetBuildingUpgradeData(LoginContext.LoginResponse.Quests.ToArray(), true);

            // Only the first quest of type NewLayout is used; any further ones are ignored.
            var layoutQuest = LoginContext.LoginResponse.Quests.FirstOrDefault(quest => quest.QuestType == QuestType.NewLayout);
            if(layoutQuest != null)
            {
                LayoutQuestServiceUpdator.SetLayoutQuest(layoutQuest);
            }
        }

        /// <summary>
        /// Called inside the preload continuation. It builds or transitions to the login board,
        /// then applies own-board data and multipliers.
        /// </summary>
        private void StartBoardCreationProcess()
        {
            // The one-shot tutorial-finished flag is cleared here, so it affects only this first
            // board creation.
            if (LoginContext.JustFinishedTutorial)
            {
                LoginContext.JustFinishedTutorial = false;
            }

            // Subscribed before either path below starts, so the handler is in place when
            // BoardCreationFinishedSignal is dispatched.
            BoardCreationFinishedSignal.AddOnce(PostBoardCreationFlow);

            // An ongoing transition is prepared from the login board and the player's board index,
            // then played; otherwise the board is initialized and loaded directly with false as
            // the second argument.
            if (TransitionSequenceService.DoesPlayerHaveOngoingTransition(PlayerModel.PublicPlayerId))
            {
                TransitionSequenceService.PrepareOngoingTransition(LoginContext.LoginResponse.Board, PlayerModel.CurrentOnBoardIndex).Then(TransitionSequenceService.PlaySequence);
            }
            else
            {
                KickOffInitializeBoardSignal.Dispatch(LoginContext.LoginResponse.Board);
                BoardDataLoadedSignal.Dispatch(LoginContext.LoginResponse.Board, false);
            }

            // Runs after the board signals, and chooses its data from BoardModel.IsOwnBoard.
            InitializeOwnBoardData();
            InitializeMultiplierService();
        }

        /// <summary>
        /// Collects the theme ids of the board skin, the avatar and any pending theme selection,
        /// then requests theme bundles and the current and next layouts. The returned promise
        /// resolves once all of them have settled, whether or not each one succeeded.
        /// </summary>
        private IPromise PreloadRequiredBundles()
        {
            var themesIdsList = new List<int>();

            // The login board's skin decides the first theme to load.
            var boardThemeData = InventoryModel.InventoryData.GetThemeData(LoginContext.LoginResponse.Board.Skin);
            themesIdsList.Add(boardThemeData.ThemeId);

            var avatarThemeData = InventoryModel.InventoryData.GetAvatarTheme(LoginContext.LoginResponse.Player.Avatar);
            themesIdsList.Add(avatarThemeData.ThemeId);
           
            if (!LoginContext.LoginResponse.ThemeSelectionList.IsNullOrEmpty())
            {
                foreach (var theme in LoginContext.LoginResponse.ThemeSelectionList)
                {
                    themesIdsList.Add(theme);
                }
            }

            // Duplicate ids are removed before lookup; for example, board theme 3, avatar theme 3
            // and selection [3, 5] give the list [3, 5].
            var themesData = themesIdsList.Distinct().Select(themeId => InventoryModel.InventoryData.GetThemeData(themeId)).ToArray();

            var promises = new List<IPromise>();

            // Prioritise themes and preload assets for login boards
            var themesDataPromise = new Promise();
            // A failed prioritization is only logged as an error; the wrapper promise resolves in
            // Finally, so a bundle failure never blocks login.
            ThemeAssetsProvider.PrioritizeThemes(themesData)
            .Catch((exception) => {
                _logger.Log(string.Format("Login could not load all bundles e:{0} ", exception.Message), LogLevelType.Error);
            })
            .Finally(themesDataPromise.Resolve);
            promises.Add(themesDataPromise);

            // Preload layouts
            string layoutId = LoginContext.LoginResponse.Board.LayoutId;
            // With no layout id on the board, the id is built from the tile count; for example, a
            // board with 24 tiles gives "24TilesSquare".
            string currentLayoutId = !layoutId.IsNullOrEmpty() ? layoutId : LoginContext.LoginResponse.Board.Tiles.Count + "TilesSquare";

            var layoutCurrentPromise = new Promise();
            // The result is ignored and the wrapper resolves on success or failure alike, so a
            // layout that cannot load does not stall the Promise.All below.
            LayoutProvider.GetLayout(currentLayoutId).Finally(layoutCurrentPromise.Resolve);
            promises.Add(layoutCurrentPromise);

            // Check if player has next layout unlocked in which case should preload it
            string nextLayoutId = LayoutProvider.GetNextLayout(currentLayoutId);
            // An empty or null next layout id means no next layout to preload, and only two
            // promises are awaited.
            if (!nextLayoutId.IsNullOrEmpty())
            {
                var layoutNextPromise = new Promise();
                LayoutProvider.GetLayout(nextLayoutId).Finally(layoutNextPromise.Resolve);
                promises.Add(layoutNextPromise);
            }

            // Resolves when every wrapper resolves; since each wrapper resolves in Finally, this
            // promise is not rejected by a failed download.
            return Promise.All(promises);
        }

        /// <summary>
        /// Applies remote board ownership and tile distribution, the next bunny score, and the
        /// collectible bunny pool.
        /// </summary>
        private void InitializeBoard()
        {
            BoardModel.BoardOwner = LoginContext.LoginResponse.RemoteBoardOwner;
            BoardModel.CurrenMingleTileTypeDistribution = LoginContext.LoginResponse.RemoteBoardTileData;

            PopulationService.NextBunnyScore = LoginContext.LoginResponse.NextBunnyScore;
            // The collectible pool is set with BKResource.Zero as its second argument.
            PopulationService.SetCollectiblePool(LoginContext.LoginResponse.CollectibleBunniesResources, BKResource.Zero);
        }

        /// <summary>
        /// Stops without applying anything or dispatching the signal when no owned-board data is
        /// available.
        /// </summary>
        private void InitializeOwnBoardData()
        {
            // When the current board is the player's own, its data is the login Board; otherwise
            // the separate OwnedBoard field is used.
            var ownedBoardData = BoardModel.IsOwnBoard ? LoginContext.LoginResponse.Board : LoginContext.LoginResponse.OwnedBoard;
            if (ownedBoardData == null)
            {
                return;
            }
            BoardModel.ApplyOwnedBoard(ownedBoardData);

            // Police count is the number of RegularCop entries on the owned board, as counted by
            // BoardUtils.
            LocalPlayerPoliceModel.PoliceCount = BoardUtils.GetPoliceCount(ownedBoardData, CopType.RegularCop);
            OwnBoardDataInitializedSignal.Dispatch();
        }

        /// <summary>
        /// Runs before the preload because PreloadRequiredBundles reads theme and avatar data from
        /// InventoryModel.InventoryData.
        /// </summary>
        private void InitializeInventory()
        {
            // Prefers OwnedBoard, and falls back to the current Board when the response has none,
            // so the skin comes from the player's own board when possible.
            var boardData = LoginContext.LoginResponse.OwnedBoard ?? LoginContext.LoginResponse.Board;
            
            InventoryModel.ApplyPlayerInventoryState(LoginContext.LoginResponse.MetaData,
                    LoginContext.LoginResponse.CurrentSettings.VendingMachineSettings.Themes.ThemesData, boardData.Skin);
            
            InventoryModel.SelectedAvatarId = PlayerModel.AvatarId;
            InventoryModel.IdolsTypeOrder = LoginContext.LoginResponse.IdolsTypeOrder;
        }

        /// <summary>
        /// Applies the round income and its maximum from the response.
        /// </summary>
        private void InitializeBoardIncome()
        {
            ResourcesModel.UpdateIncome(LoginContext.LoginResponse.RoundIncome, LoginContext.LoginResponse.MaxRoundIncome);
        }
        
        /// <summary>
        /// Needs LoginSettingsModel, which InternalExecute initialized before CreateBoardFlow
        /// started.
        /// </summary>
        private void LandmarkInitializeBeforeBoardReady()
        {
            IList<int> unlockedLandmarks = LoginContext.LoginResponse.MetaData.AvailableLandmarks;
            var landmarkSettings = LoginSettingsModel.LoginSettings.LandmarkSettings;
            LandmarkService.Initialize(unlockedLandmarks, landmarkSettings);
        }

        /// <summary>
        /// Second landmark stage, with caps and the next cap score; board data prefers OwnedBoard
        /// over Board, as in InitializeInventory.
        /// </summary>
        private void LandmarkInitializeAfterBoardReady()
        {
            byte? landmarksCap = LoginContext.LoginResponse.LandmarksCap;
            int? nextLandmarksCapScore = LoginContext.LoginResponse.NextLandmarksCapScore;
            BoardData boardData = LoginContext.LoginResponse.OwnedBoard ?? LoginContext.LoginResponse.Board;
            LandmarkService.Initialize(landmarksCap, nextLandmarksCapScore, boardData);
        }

        /// <summary>
        /// The coroutine runs on a shared helper GameObject because this command is not a
        /// MonoBehaviour.
        /// </summary>
        private void OnBoardCreationFinished()
        {
            JellyMonoHelper.HelperGameObject.StartCoroutine(OpeningSequence());
        }

        /// <summary>
        /// Returns the index of the first PiggyBank building on the board.
        /// </summary>
        private byte GetPiggyBankBuildingIndex()
        {
            return BoardModel.GetFirstBuildingByType(BuildingType.PiggyBank).BuildingIndex;
        }

        /// <summary>
        /// Resumes unfinished flows in a fixed order once the board exists: piggy bank minigame,
        /// king steal, theme selection, travel to a remote board, party mode, popups, and finally
        /// the visible-game signal.
        /// </summary>
        private IEnumerator OpeningSequence()
        {
            // Waits two seconds of scaled game time after board creation before anything is shown.
            yield return new WaitForSeconds(2);

            var playerData = LoginContext.LoginResponse.Player;
            
            // Any set IsInMinigame bit in the player's state flags counts as an unfinished piggy
            // bank minigame.
            bool hasUnfinishedPiggyBankMiniGame = (playerData.StateFlags & PlayerStateFlags.IsInMinigame) > 0;

            if (hasUnfinishedPiggyBankMiniGame)
            {
                // The following logic is making assumption that a player can only have one piggy bank building by default,
                // and more would mean a cheat attempt or server bug.
                byte piggyBankBuildingIndex = GetPiggyBankBuildingIndex();

                PiggyBankAttackedSignal.Dispatch(piggyBankBuildingIndex, true);
            }

            // A non-null king skins list restarts the steal flow with those skins.
            if(LoginContext.LoginResponse.CarrotKingSkins != null)
            {
                StartStealFlowSignal.Dispatch(LoginContext.LoginResponse.CarrotKingSkins);
            }

            // A non-empty theme selection list means the player left in the middle of choosing a
            // theme, so the selection is shown again with its refresh price and unlock score.
            bool inProgressOfSelectingTheme = !LoginContext.LoginResponse.ThemeSelectionList.IsNullOrEmpty();
            if (inProgressOfSelectingTheme)
            {
                var presentSelectionData = new PresentThemeSelectionData()
                {
                    ThemeSelectionList = LoginContext.LoginResponse.ThemeSelectionList,
                    IsSelectionRefreshable = LoginContext.LoginResponse.IsSelectionRefreshable,
                    RefreshPrice = LoginContext.LoginResponse.RefreshPrice,
                    NextThemeUnlockScore = LoginContext.LoginResponse.NextThemeUnlockScore
                };
                PresentThemeSelectionSignal.Dispatch(presentSelectionData);
            }

            // Travel starts only when the player flag allows it, using the revenge list and random
            // target from the metadata.
            if(LoginContext.LoginResponse.Player.CanTravelToOtherBoard)
            {
                var travelToRemoteBoardData = new TravelToRemoteBoardData()
                {
                    RevengeList = LoginContext.LoginResponse.MetaData.RevengeList,
                    RandomTarget = LoginContext.LoginResponse.MetaData.RandomAttackTarget
                };
                StartTravelToRemoteBoardTrainSequenceSignal.Dispatch(travelToRemoteBoardData);
            }

            // Party status is read from the same state flags that were used for the minigame
            // check.
            PartyModeService.UpdatePartyStatus(LoginContext.LoginResponse.Player.StateFlags);

            // Popups come after the resumed flows and just before the game is announced as
            // visible.
            HandleStartupPopups();

            // Dispatched last, after every opening step has been triggered.
            LoadedGameVisibleSignal.Dispatch();
        }

        /// <summary>
        /// Sends the start-of-post-login preloading event; it runs even when forceFail is true.
        /// </summary>
        private void ReportStartToAnalytics()
        {
            var analyticsEvent = new BKAnalyticsEventStartPostLoginProcess();
            ReportPreloadingAnalyticsEvent(analyticsEvent);
        }
    }
}
