/*
 * Sets up the game's dependency-injection context with the StrangeIoC framework. mapBindings
 * registers services and models (mostly as shared singletons), scene components found under the
 * context view, view-to-mediator pairs, shared signals, and signal-to-command bindings, including
 * ordered command sequences. postBindings then builds services that need configuration data or
 * scene objects found by search, wires the real-time message service to the server mediator, and
 * creates a few singletons early. Start runs the base setup and then dispatches StartSignal, which
 * launches the startup command sequence. When ContextBeingDestroyedSignal fires, Cleanup unhooks
 * the real-time service and removes the timer component.
 */
using System;
using BoardKings.Admin;
using BoardKings.Analytics;
using BoardKings.Analytics.Commands;
using BoardKings.Analytics.Signals;
using BoardKings.Appsflyer;
using BoardKings.Appsflyer.Commands;
using BoardKings.Appsflyer.Signals;
using BoardKings.Audio.Configuration;
using BoardKings.Audio.Manager;
using BoardKings.Audio.Music;
using BoardKings.Audio.SFX;
using BoardKings.Automation;
using BoardKings.Avatars;
using BoardKings.Back;
using BoardKings.Board;
using BoardKings.Board.Commands;
using BoardKings.Board.Services;
using BoardKings.Board.Signals;
using BoardKings.Building;
using BoardKings.Building.BuildingLoader;
using BoardKings.Building.Commands;
using BoardKings.Building.Damage;
using BoardKings.Building.Signals;
using BoardKings.Cards;
using BoardKings.Cards.Commands;
using BoardKings.Cards.Context;
using BoardKings.Cards.Deck;
using BoardKings.Cards.Signals;
using BoardKings.Challenge;
using BoardKings.Challenge.Commands;
using BoardKings.Challenge.Signals;
using BoardKings.Cutscenes;
using BoardKings.Cutscenes.Action;
using BoardKings.Cutscenes.Signals;
using BoardKings.Cutscenes.Subsystems;
using BoardKings.DeepLink;
using BoardKings.DependencyBunnies;
using BoardKings.DependencyBunnies.Signals;
using BoardKings.Dice;
using BoardKings.Dice.Commands;
using BoardKings.Dice.Signals;
using BoardKings.Economy;
using BoardKings.EffectCamera;
using BoardKings.Effects;
using BoardKings.Effects.Configuration;
using BoardKings.EngageButton;
using BoardKings.External.Facebook;
using BoardKings.External.Facebook.Signals;
using BoardKings.FriendConnector.Signals;
using BoardKings.Game.Commands;
using BoardKings.Game.Communication;
using BoardKings.Game.Communication.Commands;
using BoardKings.Game.Communication.Fake;
using BoardKings.Game.Communication.Server;
using BoardKings.Game.DisplayManager;
using BoardKings.Game.FeatureFlags;
using BoardKings.Game.Layers;
using BoardKings.Game.LifeCycle.Commands;
using BoardKings.Game.RemoteConfiguration;
using BoardKings.Game.Session;
using BoardKings.Game.Signals;
using BoardKings.Game.StartupSequence;
using BoardKings.Game.StartupSequence.Commands;
using BoardKings.Game.StartupSequence.Context;
using BoardKings.Game.StartupSequence.Signals;
using BoardKings.GameCamera;
using BoardKings.GameSettings;
using BoardKings.GameSettings.Commands;
using BoardKings.GameSettings.Signals;
using BoardKings.Gatcha;
using BoardKings.Gatcha.Signals;
using BoardKings.GUI.AdminPanel;
using BoardKings.GUI.AdminPanel.Commands;
using BoardKings.GUI.AdminPanel.Signals;
using BoardKings.GUI.BottomPanel;
using BoardKings.GUI.BottomPanel.ComingSoon;
using BoardKings.GUI.BottomPanel.Signals;
using BoardKings.GUI.Challenge;
using BoardKings.GUI.ChooseAvatarPanel;
using BoardKings.GUI.FacebookRewardsComponent;
using BoardKings.GUI.GatchaPanel;
using BoardKings.GUI.GetOutOfJailPanel;
using BoardKings.GUI.Invite.Communication;
using BoardKings.GUI.Invite.Signals;
using BoardKings.GUI.InventoryPanel;
using BoardKings.GUI.InventoryPanel.Signals;
using BoardKings.GUI.Leaderboard;
using BoardKings.GUI.Leaderboard.Communication.Commands;
using BoardKings.GUI.Leaderboard.Communication.Signals;
using BoardKings.GUI.LevelUp;
using BoardKings.GUI.LevelUp.Signals;
using BoardKings.GUI.LiveNewsPanel;
using BoardKings.GUI.LiveNewsPanel.Signals;
using BoardKings.GUI.MainButton;
using BoardKings.GUI.MainButton.Signals;
using BoardKings.GUI.MainMenu;
using BoardKings.GUI.MainMenu.Signals;
using BoardKings.GUI.MainPanel;
using BoardKings.GUI.MainPanel.Signals;
using BoardKings.GUI.ManageFriends;
using BoardKings.GUI.News;
using BoardKings.GUI.News.Signals;
using BoardKings.GUI.Overlay;
using BoardKings.GUI.Popup;
using BoardKings.GUI.Popup.Commands;
using BoardKings.GUI.Popup.OneClickBuy;
using BoardKings.GUI.Popup.PartyMode;
using BoardKings.GUI.Popup.Signals;
using BoardKings.GUI.QuestMenuPanel;
using BoardKings.GUI.ResourceChangeIndicator;
using BoardKings.GUI.RewardVideo;
using BoardKings.GUI.SelectTheme;
using BoardKings.GUI.Settings;
using BoardKings.GUI.Settings.Signals;
using BoardKings.GUI.Shop;
using BoardKings.GUI.Shop.Communication.Commands;
using BoardKings.GUI.Shop.Communication.Signals;
using BoardKings.GUI.SidePanel;
using BoardKings.GUI.SidePanel.Signals;
using BoardKings.GUI.Signals;
using BoardKings.GUI.Steal;
using BoardKings.GUI.TrainPanel;
using BoardKings.GUI.TrainPanel.Signals;
using BoardKings.GUI.Trial.Challenge;
using BoardKings.GUI.Trial.GlobalChallenge;
using BoardKings.GUI.Trial.Tournament;
using BoardKings.GUI.Trial.Tournament.Effects;
using BoardKings.GUI.Trial.Tournament.Signals;
using BoardKings.GUI.TutorialPanel;
using BoardKings.GUI.UICanvas;
using BoardKings.Invite;
using BoardKings.Inventory;
using BoardKings.Inventory.Signals;
using BoardKings.Jail;
using BoardKings.Landmarks;
using BoardKings.Landmarks.Signals;
using BoardKings.Landmarks.UI;
using BoardKings.Layouts;
using BoardKings.LayoutGame;
using BoardKings.LayoutGame.Signals;
using BoardKings.LayoutTransition;
using BoardKings.LayoutTransition.Signals;
using BoardKings.LevelUp;
using BoardKings.LevelUp.Commands;
using BoardKings.LevelUp.Signals;
using BoardKings.LoginSettings;
using BoardKings.Mingleboard;
using BoardKings.Mingleboard.Commands;
using BoardKings.Mingleboard.Signals;
using BoardKings.MiniGames.Destroy;
using BoardKings.MiniGames.Occupy;
using BoardKings.MiniGames.PiggyBank;
using BoardKings.MiniGames.PiggyBank.Communication.Commands;
using BoardKings.MiniGames.PiggyBank.Communication.Signals;
using BoardKings.MiniGames.Signals;
using BoardKings.MissionPanel;
using BoardKings.MissionPanel.Commands;
using BoardKings.MissionPanel.Signals;
using BoardKings.Multipliers;
using BoardKings.Multipliers.Signals;
using BoardKings.Music.Commands;
using BoardKings.Music.Signals;
using BoardKings.Navigation;
using BoardKings.News;
using BoardKings.News.Commands;
using BoardKings.Occupy;
using BoardKings.PartyMode;
using BoardKings.PartyMode.Signals;
using BoardKings.Path;
using BoardKings.Player;
using BoardKings.Player.AvatarInfoPanel;
using BoardKings.Player.Commands;
using BoardKings.Player.Friends;
using BoardKings.Player.Miscousy;
using BoardKings.Player.Profile;
using BoardKings.Player.Remote;
using BoardKings.Player.Remote.Commands;
using BoardKings.Player.Remote.Signals;
using BoardKings.Player.Signals;
using BoardKings.Police;
using BoardKings.Police.Commands;
using BoardKings.Police.Signals;
using BoardKings.Population;
using BoardKings.PopulationMoral;
using BoardKings.Progression;
using BoardKings.ProgressBar;
using BoardKings.Promotion;
using BoardKings.Quests;
using BoardKings.Quests.Commands;
using BoardKings.Quests.Signals;
using BoardKings.RemoteEventService;
using BoardKings.RemoteEventService.Configuration;
using BoardKings.RemoteEventService.OpLogs;
using BoardKings.ResourcesIndication;
using BoardKings.Services;
using BoardKings.Shop;
using BoardKings.Steal;
using BoardKings.Steal.Commands;
using BoardKings.Steal.Context;
using BoardKings.Steal.Signals;
using BoardKings.Themes;
using BoardKings.Themes.Commands;
using BoardKings.Themes.Signals;
using BoardKings.Timing;
using BoardKings.Timing.EnergyTimer;
using BoardKings.Timing.Timer;
using BoardKings.Tournament;
using BoardKings.Tournament.Commands;
using BoardKings.Tournament.Communication.Signals;
using BoardKings.Tournament.Loader;
using BoardKings.TrainSystem;
using BoardKings.TrainSystem.Commands;
using BoardKings.TrainSystem.Signals;
using BoardKings.Tutorial;
using BoardKings.Tutorial.Commands;
using BoardKings.Tutorial.Effects;
using BoardKings.Tutorial.Server.Realtime;
using BoardKings.Tutorial.Signals;
using BoardKings.Twitter;
using BoardKings.Twitter.Popup;
using BoardKings.Twitter.Signals;
using BoardKings.Utils;
using BoardKings.Utils.DebugConsole;
using BoardKings.Utils.GUI;
using BoardKings.Utils.Monitoring;
using BoardKings.Utils.StrangeIoc.ApplicationLifecycle.Signals;
using BoardKings.VideoReward;
using BoardKings.VideoReward.Commands;
using BoardKings.Billing;
using BoardKings.Billing.Analytics;
using BoardKings.Logs;
using BK.FriendConnector;
using MideRel.Billing;
using MideRel.Billing.Interfaces;
using MideRel.Configuration.BuiltIn;
using MideRel.Configuration.Concrete;
using MideRel.Configuration.Interfaces;
using MideRel.Facebook;
using MideRel.InfraClient.Logging;
using MideRel.InfraClient.Logging.Configuration;
using MideRel.Ioc;
using MideRel.PushNotifications.Concrete;
using MideRel.PushNotifications.Interfaces;
using MideRel.ServerComms.Interfaces;
using MideRel.SocialGameServices;
using MideRel.Utils;
using strange.extensions.command.api;
using strange.extensions.command.impl;
using strange.extensions.context.api;
using strange.extensions.context.impl;
using strange.extensions.injector.api;
using UnityEngine;
using UnityEngine.Purchasing;
using Utils.GUI;

namespace BoardKings.Game.Configuration
{
	/// <summary>
	/// Composition root for the game scene. It derives from BKCommonContext and overrides both
	/// binding passes, calling the base version first in mapBindings and last in postBindings.
	/// </summary>
	public class BKGameContext : BKCommonContext
	{
		/// <summary>
		/// Passes the context view straight to the base constructor; all setup happens later, when
		/// Start runs the binding passes.
		/// </summary>
		public BKGameContext(MonoBehaviour view) : base(view)
		{
		}

		/// <summary>
		/// Same as the other constructor, but it also forwards StrangeIoC startup flags, which
		/// control whether mapping and launch happen automatically or are left to the caller.
		/// </summary>
		public BKGameContext(MonoBehaviour view, ContextStartupFlags flags) : base(view, flags)
		{
		}

		/// <summary>
		/// Runs the base start, which performs the binding passes, then dispatches StartSignal to
		/// begin the game; it returns this context so calls can be chained.
		/// </summary>
		public override IContext Start()
		{
			base.Start();
			// StartSignal is resolved only after base.Start. By then its command sequence from
			// BindStartupSequence and every service its commands inject have been bound.
			var startSignal = injectionBinder.GetInstance<StartSignal>();
			startSignal.Dispatch();
			return this;
		}


		/// <summary>
		/// Registers most of the context's bindings: scene components, service and model
		/// singletons, mediators, command bindings, shared signals, then the command sequences.
		/// Order inside matters only where a line resolves something at once, as with
		/// IConfigurationManager and the TimerRunner component.
		/// </summary>
		protected override void mapBindings()
		{
			// The base bindings run first; this override resolves IConfigurationManager below
			// without binding it itself.
			base.mapBindings();
			// The context view is the root GameObject this context was created with. The
			// components below are searched for in it and its children, not across the whole
			// scene.
			GameObject contextView = GetContextView() as GameObject;

			// Scene components are bound with ToValue, so every class injecting these interfaces
			// receives the very component found here rather than a newly created object.
			var rootCameraController = contextView.GetComponentInChildren<RootCamera>();
			injectionBinder.Bind<IRootCameraController>().ToValue(rootCameraController);
			var mainUICanvas = contextView.GetComponentInChildren<MainUICanvas>();
			injectionBinder.Bind<IMainUICanvas>().ToValue(mainUICanvas);
			var overlayManager = contextView.GetComponentInChildren<OverlayManager>();
			injectionBinder.Bind<IOverlayManager>().ToValue(overlayManager);
			var tileStackManager = contextView.GetComponentInChildren<PathTileStackManager>();
			injectionBinder.Bind<IPathTileStackManager>().ToValue(tileStackManager);
			
			var screenManager = contextView.GetComponentInChildren<CanvasScreenManager>();
			injectionBinder.Bind<ICanvasScreenManager>().ToValue(screenManager);

			// Resolved now because SocialGameServicesManager below is constructed directly with it
			// instead of through injection.
			IConfigurationManager configurationManager = injectionBinder.GetInstance<IConfigurationManager>();

			// ResponseHandlingService and GameServerMediatorService are shared singletons.
			// postBindings later reads the mediator back to attach the real-time op log handlers
			// to its events.
			injectionBinder.Bind<IResponseHandlingService>().To<ResponseHandlingService>().ToSingleton();
			injectionBinder.Bind<IGameServerMediatorService>().To<GameServerMediatorService>().ToSingleton();
			// Binds the Facebook manager and service as singletons here in mapBindings, before
			// most other bindings.
			SetupFacebook();
			injectionBinder.Bind<IStoreUrlUtility>().To<StoreUrlUtility>().ToSingleton();
			// The DisplayManager singleton is created on first request. Within this class,
			// SetupDebugCanvas in postBindings resolves it and registers the debug console
			// displayer on it.
			injectionBinder.Bind<IDisplayManager>().To<DisplayManager.DisplayManager>().ToSingleton();
			injectionBinder.Bind<IAppsFlyerModel>().To<AppsFlyerModel>().ToSingleton();
			injectionBinder.Bind<IDeepLinkModel>().To<DeepLinkModel>().ToSingleton();

			// Bound without ToSingleton, so each injection of IBillingEngineFactory gets its own
			// IAPBillingEngineFactory instance.
			injectionBinder.Bind<IBillingEngineFactory>().To<IAPBillingEngineFactory>();

			// ToSingleton gives one shared instance per interface, created lazily the first time
			// anything injects or resolves it. The player, resource and police models here
			// therefore hold state visible to every consumer.
			injectionBinder.Bind<IPlayerModel>().To<PlayerModel>().ToSingleton();
			injectionBinder.Bind<IResourcesModel>().To<ResourcesModel>().ToSingleton();
			injectionBinder.Bind<ILocalPlayerPoliceModel>().To<LocalPlayerPoliceModel>().ToSingleton();
			injectionBinder.Bind<ILocalPlayerPlayingFriendsModel>().To<LocalPlayerPlayingFriendsModel>().ToSingleton();

			// Board state and the tile controllers bound with it are singletons that live as long
			// as the context.
			injectionBinder.Bind<IBoardModel>().To<BoardModel>().ToSingleton();
			injectionBinder.Bind<IBuildingTileController>().To<BuildingTileController>().ToSingleton();
			injectionBinder.Bind<IPathTileController>().To<PathTileController>().ToSingleton();
			injectionBinder.Bind<IQuestModel>().To<QuestModel>().ToSingleton();
			injectionBinder.Bind<IInventoryModel>().To<InventoryModel>().ToSingleton();
			injectionBinder.Bind<IInventoryNewCollectedModel>().To<InventoryNewCollectedModel>().ToSingleton();
			injectionBinder.Bind<IBuildingTileBuildingOffsetDictionary>().To<BuildingTileBuildingOffsetDictionary>().ToSingleton();

			injectionBinder.Bind<IGameCameraService>().To<GameCameraService>().ToSingleton();
			injectionBinder.Bind<IKingStealModel>().To<KingStealModel>().ToSingleton();
			injectionBinder.Bind<IFeatureFlagsModel>().To<FeatureFlagsModel>().ToSingleton();
			injectionBinder.Bind<ITutorialModel>().To<TutorialModel>().ToSingleton();
			injectionBinder.Bind<IServerTimeTranslator>().To<ServerTimeTranslator>().ToSingleton();
			injectionBinder.Bind<ILeaderboardModel>().To<LeaderboardModel>().ToSingleton();
			
			// Three billing bindings, each to a different concrete class, so IBillingManager,
			// IBillingManagerPromiseWrapper and IBKBillingManager resolve to three separate
			// singleton objects.
			injectionBinder.Bind<IBillingManager>().To<BillingManager>().ToSingleton();
			injectionBinder.Bind<IBillingManagerPromiseWrapper>().To<BillingManagerPromiseWrapper>().ToSingleton();
			injectionBinder.Bind<IBKBillingManager>().To<BKBillingManager>().ToSingleton();
			
			
			injectionBinder.Bind<ITwitterManager>().To<SimpleTwitterManager>().ToSingleton();
			injectionBinder.Bind<ITwitterShareFlowManager>().To<TwitterShareFlowManager>().ToSingleton();
			injectionBinder.Bind<IBKEventService>().To<BKEventService>().ToSingleton();
			// Built eagerly during mapBindings with the configuration manager resolved above. The
			// injector does not construct this object; it hands out the instance created here.
			injectionBinder.Bind<ISocialGameServicesManager>().To(new SocialGameServicesManager(configurationManager, null));
			injectionBinder.Bind<IWelcomePopupManager>().To<WelcomePopupManager>().ToSingleton();
			injectionBinder.Bind<IGameSettingsModel>().To<GameSettingsModel>().ToSingleton();
			injectionBinder.Bind<IBuildingResourceProvider>().To<BuildingResourceProvider>().ToSingleton();
			injectionBinder.Bind<ICraneLoader>().To<CraneLoader>().ToSingleton();

			injectionBinder.Bind<IAvatarsResourceProvider>().To<AvatarsResourceProvider>().ToSingleton();
			injectionBinder.Bind<IEconomyModel>().To<EconomyModel>().ToSingleton();
			injectionBinder.Bind<ILoginSettingsModel>().To<LoginSettingsModel>().ToSingleton();

			// There is no ToSingleton here, so every class that injects
			// IRemoteConfigurationService receives a separate MockRemoteConfigurationService.
			injectionBinder.Bind<IRemoteConfigurationService>().To<MockRemoteConfigurationService>();
			injectionBinder.Bind<IAdminModel>().To<AdminModel>().ToSingleton();

			injectionBinder.Bind<IGameLayerModel>().To<GameLayerModel>().ToSingleton();
			injectionBinder.Bind<ILayoutGameService>().To<LayoutGameService>().ToSingleton();
			
			injectionBinder.Bind<IVendingMachineModel>().To<VendingMachineModel>().ToSingleton();
			injectionBinder.Bind<IThemeAssetsLoader>().To<ThemeAssetsLoader>().ToSingleton();
			injectionBinder.Bind<IThemeAssetsProvider>().To<ThemeAssetsProvider>().ToSingleton();
			injectionBinder.Bind<IProfilePictureProvider>().To<ProfilePictureProvider>().ToSingleton();
			injectionBinder.Bind<IConnectivityService>().To<ConnectivityService>().ToSingleton();
			
			injectionBinder.Bind<ISessionModel>().To<SessionModel>().ToSingleton();
			injectionBinder.Bind<INewsNotificationsModel>().To<NewsNotificationsModel>().ToSingleton();
			injectionBinder.Bind<IPromotionManager>().To<PromotionManager>().ToSingleton();
			injectionBinder.Bind<ILandingQuestManager>().To<LandingQuestManager>().ToSingleton();
			injectionBinder.Bind<IShopModel>().To<ShopModel>().ToSingleton();
			injectionBinder.Bind<IMiscousyController>().To<MiscousyController>().ToSingleton();
			injectionBinder.Bind<IPlayerEngagementService>().To<PlayerEngagementService>().ToSingleton();
			injectionBinder.Bind<ISomethingBigHappenedService>().To<SomethingBigHappenedService>().ToSingleton();
			injectionBinder.Bind<IBackManager>().To<BackManager>().ToSingleton();
			injectionBinder.Bind<IThemeChangeService>().To<ThemeChangeService>().ToSingleton();
	
			injectionBinder.Bind<ISmartResourcePreloader>().To<SmartResourcePreloader>().ToSingleton();
			injectionBinder.Bind<IImageFetchingService>().To<ImageFetchingService>().ToSingleton();
			injectionBinder.Bind<IShareGameService>().To<ShareGameService>().ToSingleton();
			
			
			// FriendshipPrizeService is one of the four singletons that postBindings resolves up
			// front instead of waiting for first injection.
			injectionBinder.Bind<IFriendsManagementService>().To<FriendManagementService>().ToSingleton();
			injectionBinder.Bind<IFriendshipPrizeService>().To<FriendshipPrizeService>().ToSingleton();
			injectionBinder.Bind<IPopulationMoralService>().To<PopulationMoralService>().ToSingleton();
			injectionBinder.Bind<IProgressionService>().To<ProgressionService>().ToSingleton();
			injectionBinder.Bind<IPopulationService>().To<PopulationService>().ToSingleton();
			injectionBinder.Bind<IUIElementAnimationService>().To<UIElementAnimationService>().ToSingleton();
			injectionBinder.Bind<ILandmarkService>().To<LandmarkService>().ToSingleton();
			// Unlike its neighbours, IBoardExpansionService is bound without ToSingleton, so the
			// classes that inject it share no state through it.
			injectionBinder.Bind<IBoardExpansionService>().To<BoardExpansionService>();
			injectionBinder.Bind<ILayoutProvider>().To<LayoutProvider>().ToSingleton();
			injectionBinder.Bind<IImageProvider>().To<ImageProvider>().ToSingleton();
			injectionBinder.Bind<IDamageService>().To<DamageService>().ToSingleton();
			injectionBinder.Bind<IOccupyService>().To<OccupyService>().ToSingleton();
			injectionBinder.Bind<ITournamentCampaignService>().To<TournamentCampaignService>().ToSingleton();
			injectionBinder.Bind<ITournamentBundleProvider>().To<TournamentBundleProvider>().ToSingleton();
			
			injectionBinder.Bind<ITournamentResponseHandler>().To<TournamentResponseHandler>().ToSingleton();
			injectionBinder.Bind<IChallengeService>().To<ChallengeService>().ToSingleton();
			// The cutscene system and its four subsystems are separate singletons. Both the
			// startup and instant-login sequences end with InitializeCutsceneSubsystemsCommand.
			injectionBinder.Bind<ICutsceneSystem>().To<CutsceneSystem>().ToSingleton();
			injectionBinder.Bind<ITrainCutsceneSubsystem>().To<TrainCutsceneSubsystem>().ToSingleton();
			injectionBinder.Bind<IBunnyCutsceneSubsystem>().To<BunnyCutsceneSubsystem>().ToSingleton();
			injectionBinder.Bind<ITimeCutsceneSubsystem>().To<TimeCutsceneSubsystem>().ToSingleton();
			injectionBinder.Bind<ICameraCutsceneSubsystem>().To<CameraCutsceneSubsystem>().ToSingleton();
			injectionBinder.Bind<INavigationService>().To<NavigationService>().ToSingleton();
			injectionBinder.Bind<IMultiplierService>().To<MultiplierService>().ToSingleton();
			injectionBinder.Bind<IBKLocatorService>().To<BKLocatorService>().ToSingleton();
			
			
			injectionBinder.Bind<IPartyModeService>().To<PartyModeService>().ToSingleton();
			
			injectionBinder.Bind<IPostLoginSequencer>().To<PostLoginSequencer>().ToSingleton();
			
			
			injectionBinder.Bind<IFacebookOverrideModel>().To<FacebookOverrideModel>().ToSingleton();
			
			
			//setup the mediators
			mediationBinder.Bind<FPSMonitorServiceView>().To<FPSMonitorServiceMediator>();
			// Each pair tells the mediation binder which mediator to create when a view of that
			// type registers with this context. The mediator is attached to that view and
			// injected. A view type left out of this list gets no mediator.
			mediationBinder.Bind<LevelUpRewardPanelView>().To<LevelUpRewardPanelMediator>();
			mediationBinder.Bind<TownHallControllerView>().To<TownHallControllerMediator>();
			mediationBinder.Bind<CompleteSetOverlayView>().To<CompleteSetOverlayMediator>();
			mediationBinder.Bind<MainMenuButtonView>().To<MainMenuButtonMediator>();
			mediationBinder.Bind<InviteFriendsView>().To<InviteFriendsMediator>();
			// RootCamera is bound by value as IRootCameraController at the top of this method and
			// is also mediated here. The same component therefore serves injectors and gets a
			// RootCameraMediator.
			mediationBinder.Bind<RootCamera>().To<RootCameraMediator>();
			mediationBinder.Bind<ManageFriendsView>().To<ManageFriendsMediator>();
			mediationBinder.Bind<LiveNewsPanelView>().To<LiveNewsPanelMediator>();
			mediationBinder.Bind<EnergyTimerView>().To<EnergyTimerMediator>();
			mediationBinder.Bind<SidePanelView>().To<SidePanelMediator>();
			mediationBinder.Bind<SettingsPanelView>().To<SettingsPanelMediator>();
			mediationBinder.Bind<PopupSomethingWrongView>().To<PopupSomethingWrongMediator>();
			mediationBinder.Bind<TimeSpeedPanelView>().To<TimeSpeedPanelMediator>();
			mediationBinder.Bind<CardLineEffectsView>().To<CardLineEffectsMediator>();
			mediationBinder.Bind<CardAnimatedModelView>().To<CardAnimatedModelMediator>();
			// Every board, building tile and layout tile view object gets its own mediator
			// instance, so many tiles can be mediated at the same time.
			mediationBinder.Bind<BoardView>().To<BoardMediator>();
			mediationBinder.Bind<BuildingTileView>().To<BuildingTileMediator>();
			mediationBinder.Bind<LayoutTileView>().To<LayoutTileMediator>();
			
			
			mediationBinder.Bind<MainPanelView>().To<MainPanelMediator>();
			mediationBinder.Bind<DiceAnimationView>().To<DiceAnimationMediator>();
			mediationBinder.Bind<PlayerView>().To<PlayerViewMediator>();
			mediationBinder.Bind<BuildingQuestView>().To<BuildingQuestViewMediator>();
			mediationBinder.Bind<LayoutGameBubble>().To<LayoutGameBubbleMediator>();
			mediationBinder.Bind<LayoutGameUIView>().To<LayoutGameUIMediator>();
		
			// In this quest group, two pairs break the View/Mediator naming: MayorBunnyQuestView
			// is mediated by MayorQuestMediator, and JailFineQuestView by
			// JailFineQuestViewMediator.
			mediationBinder.Bind<CanAlmostAffordBuildingQuestView>().To<CanAlmostAffordBuildingQuestMediator>();
			mediationBinder.Bind<DependencyBuildingQuestView>().To<DependencyBuildingQuestMediator>();
			mediationBinder.Bind<QuickRecoveryBuildingQuestView>().To<QuickRecoveryBuildingQuestMediator>();
			mediationBinder.Bind<LandmarkBuildingQuestView>().To<LandmarkBuildingQuestMediator>();
			mediationBinder.Bind<QuickExpansionQuestView>().To<QuickExpansionQuestMediator>();
			mediationBinder.Bind<PoliceQuestView>().To<PoliceQuestMediator>();
			mediationBinder.Bind<LandmarkClaimRewardQuestView>().To<LandmarkClaimRewardQuestMediator>();
			mediationBinder.Bind<JailFineQuestView>().To<JailFineQuestViewMediator>();
			mediationBinder.Bind<MayorBunnyQuestView>().To<MayorQuestMediator>();
			mediationBinder.Bind<MayorChatView>().To<MayorChatMediator>();
			mediationBinder.Bind<MayorChatBrickStoryView>().To<MayorChatBrickStoryMediator>();
			mediationBinder.Bind<LayoutEndQuestView>().To<LayoutEndQuestMediator>();
			mediationBinder.Bind<PoliceBunnyQuestView>().To<PoliceBunnyQuestMediator>();
			mediationBinder.Bind<QuestPanelView>().To<QuestPanelMediator>();
			mediationBinder.Bind<QuestPanelMetaView>().To<QuestPanelMetaMediator>();
			
			
			mediationBinder.Bind<PoliceManagerView>().To<PoliceManagerMediator>();
			mediationBinder.Bind<PopulationView>().To<PopulationMediator>();
			mediationBinder.Bind<PoliceView>().To<PoliceMediator>();
			mediationBinder.Bind<LandmarkPoliceView>().To<LandmarkPoliceMediator>();
			
			
			// Admin and debug panels are mediated like any other view; these bindings only pair
			// types and do not create the views.
			mediationBinder.Bind<AdminPanelView>().To<AdminPanelMediator>();
			mediationBinder.Bind<CoinsAdminPanelView>().To<CoinsAdminPanelMediator>();
			mediationBinder.Bind<DicePanelView>().To<DicePanelMediator>();
			mediationBinder.Bind<LoadingCrasherView>().To<LoadingCrasherMediator>();
			mediationBinder.Bind<GetOutOfJailView>().To<GetOutOfJailMediator>();
			mediationBinder.Bind<TrainUIPanelView>().To<TrainUIPanelMediator>();
			mediationBinder.Bind<TrainNoConnectionsView>().To<TrainNoConnectionsMediator>();
			mediationBinder.Bind<NewsPanelView>().To<NewsPanelMediator>();
			mediationBinder.Bind<GameCameraView>().To<GameCameraMediator>();
			mediationBinder.Bind<CameraShakeView>().To<CameraShakeMediator>();
			mediationBinder.Bind<VendingMachineView>().To<VendingMachineMediator>();
			mediationBinder.Bind<VendingMachinePanelView>().To<VendingMachinePanelMediator>();
			mediationBinder.Bind<MiniGameDestroyView>().To<MiniGameDestroyMediator>();
			mediationBinder.Bind<MiniGameOccupyView>().To<MiniGameOccupyMediator>();
			mediationBinder.Bind<MinigamePresentOccupyView>().To<MinigamePresentOccupyMediator>();
			mediationBinder.Bind<MiniGamePiggyBankView>().To<MiniGamePiggyBankMediator>();
			mediationBinder.Bind<LeaderboardUIView>().To<LeaderboardUIMediator>();
			mediationBinder.Bind<AdminMiscPanelView>().To<AdminMiscPanelMediator>();
			mediationBinder.Bind<ThemeAdminPanelView>().To<ThemeAdminPanelMediator>();
			mediationBinder.Bind<RewardVideoAdminPanelView>().To<RewardVideoAdminPanelMediator>();
			mediationBinder.Bind<ShopView>().To<ShopMediator>();
			mediationBinder.Bind<CardManagerView>().To<CardManagerMediator>();
			mediationBinder.Bind<EngageButtonView>().To<EngageButtonMediator>();
			mediationBinder.Bind<RemotePlayerCollectionView>().To<RemotePlayerCollectionMediator>();
			mediationBinder.Bind<QuestMenuView>().To<QuestMenuMediator>();
			mediationBinder.Bind<ResourceChangeIndicatorView>().To<ResourceChangeIndicatorMediator>();
			mediationBinder.Bind<StealBuildingView>().To<StealBuildingMediator>();
			mediationBinder.Bind<StealPanelView>().To<StealPanelMediator>();
			mediationBinder.Bind<MainMenuPanelView>().To<MainMenuPanelMediator>();
			mediationBinder.Bind<TileAnimationView>().To<TileAnimationMediator>();
			mediationBinder.Bind<TutorialPanelView>().To<TutorialPanelMediator>();
			mediationBinder.Bind<TutorialEffectsManagerView>().To<TutorialEffectsManagerMediator>();
			mediationBinder.Bind<ChooseAvatarPanelView>().To<ChooseAvatarPanelMediator>();
			mediationBinder.Bind<PopupManagerView>().To<PopupManagerMediator>();
			mediationBinder.Bind<PopupOutOfVideosView>().To<PopupOutOfVideosMediator>();
			mediationBinder.Bind<PopupFacebookConnectView>().To<PopupFacebookConnectMediator>();
			mediationBinder.Bind<PopupNoConnectionView>().To<PopupNoConnectionMediator>();
			mediationBinder.Bind<PopupConnectionTimeOutView>().To<PopupConnectionTimeOutMediator>();
			mediationBinder.Bind<PopupBreakingChangesView>().To<PopupBreakingChangesMediator>();
			mediationBinder.Bind<PopupOutOfRollsView>().To<PopupOutOfRollsMediator>();
			mediationBinder.Bind<PopupOutOfCoinsStoreView>().To<PopupOutOfCoinsStoreMediator>();
			mediationBinder.Bind<PopupRollToGainCoinsView>().To<PopupRollToGainCoinsMediator>();
		
			mediationBinder.Bind<PopupOutOfGemsView>().To<PopupOutOfGemsMediator>();
			mediationBinder.Bind<PopupExitView>().To<PopupExitMediator>();
			mediationBinder.Bind<PopupConfirmView>().To<PopupConfirmMediator>();
			
			mediationBinder.Bind<PopupCantConnectFacebookView>().To<PopupCantConnectFacebookMediator>();
			mediationBinder.Bind<PopupGatchaComingSoonView>().To<PopupGatchaComingSoonMediator>();
			mediationBinder.Bind<PopupFacebookConnectSuccessView>().To<PopupFacebookConnectSuccessMediator>();
			mediationBinder.Bind<PopupWelcomeView>().To<PopupWelcomeMediator>();
			mediationBinder.Bind<PopupEnterNameView>().To<PopupEnterNameMediator>();
			mediationBinder.Bind<TwitterPopupView>().To<TwitterPopupMediator>();
			mediationBinder.Bind<PopupInviteABuddyView>().To<PopupInviteABuddyMediator>();
			mediationBinder.Bind<PopupLandmarksComingSoonView>().To<PopupLandmarksComingSoonMediator>();
			mediationBinder.Bind<PopupLandmarkUnlockedView>().To<PopupLandmarkUnlockedMediator>();
			mediationBinder.Bind<PopupLandmarksCapUpdateView>().To<PopupLandmarksCapUpdateMediator>();
			mediationBinder.Bind<PopupLandmarksHelpView>().To<PopupLandmarksHelpMediator>();
			mediationBinder.Bind<NewsBadgeView>().To<NewsBadgeMediator>();
			mediationBinder.Bind<ExtraCardMenuButtonView>().To<ExtraCardMenuButtonMediator>();
			mediationBinder.Bind<PopupCreditsView>().To<PopupCreditsMediator>();
			mediationBinder.Bind<PopupPermissionView>().To<PopupPermissionMediator>();
			mediationBinder.Bind<PopupPromotionView>().To<PopupPromotionMediator>();
			mediationBinder.Bind<PopupFriendshipInvitationView>().To<PopupFriendshipInvitationMediator>();
			mediationBinder.Bind<PopupRateUsStarsView>().To<PopupRateUsStarsMediator>();
			mediationBinder.Bind<PopupRateUsThanksView>().To<PopupRateUsThanksMediator>();
			mediationBinder.Bind<PopupSearchFriendsView>().To<PopupSearchFriendsMediator>();
			mediationBinder.Bind<PopupRateUsSorryView>().To<PopupRateUsSorryMediator>();
			mediationBinder.Bind<PopupRevertLandmarkView>().To<PopupRevertLandmarkMediator>();
			mediationBinder.Bind<PopupBuyOverCapView>().To<PopupBuyOverCapMediator>();
			mediationBinder.Bind<PopupPlaceLandmarkView>().To<PopupPlaceLandmarkMediator>();
			mediationBinder.Bind<PopupCantPlaceLandmarkView>().To<PopupCantPlaceLandmarkMediator>();

			mediationBinder.Bind<CardDeckView>().To<CardDeckMediator>();
			mediationBinder.Bind<QuestBadgeView>().To<QuestBadgeMediator>();
			mediationBinder.Bind<InventoryBadgeView>().To<InventoryBadgeMediator>();
			mediationBinder.Bind<InviteFriendsBadgeView>().To<InviteFriendsBadgeMediator>();
			// UpgradeAnimationController is mediated even though its name does not end in View.
			mediationBinder.Bind<UpgradeAnimationController>().To<UpgradeAnimationMediator>();
			mediationBinder.Bind<FacebookRewardsComponentView>().To<FacebookRewardsComponentMediator>();
			mediationBinder.Bind<MiscousyControllerView>().To<MiscousyControllerMediator>();
	
			mediationBinder.Bind<ShadowSystemView>().To<ShadowSystemMediator>();
			mediationBinder.Bind<ResourcesAnimationView>().To<ResourcesAnimationMediator>();
			mediationBinder.Bind<UIResourcesAnimationView>().To<UIResourcesAnimationMediator>();
			mediationBinder.Bind<UIElementPathAnimationView>().To<UIElementPathAnimationMediator>();
			mediationBinder.Bind<GatchaTileView>().To<GatchaTileMediator>();
			mediationBinder.Bind<GatchaTileBoxView>().To<GatchaTileBoxMediator>();
			mediationBinder.Bind<NavigationButtonView>().To<NavigationButtonMediator>();
			mediationBinder.Bind<BadBloodView>().To<BadBloodMediator>();
			mediationBinder.Bind<DoubleRoundsView>().To<DoubleRoundsMediator>();
			mediationBinder.Bind<PopupDeleteFriendView>().To<PopupDeleteFriendMediator>();
			mediationBinder.Bind<ProgressBarView>().To<ProgressBarMediator>();
			mediationBinder.Bind<PopupLevelUpView>().To<PopupLevelUpMediator>();
			mediationBinder.Bind<TournamentCounterView>().To<TournamentCounterMediator>();
			mediationBinder.Bind<ChallengeCounterView>().To<ChallengeCounterMediator>();
			mediationBinder.Bind<TournamentResourcesAnimationView>().To<TournamentResourcesAnimationMediator>();
			mediationBinder.Bind<PopupOneClickBuyRollsView>().To<PopupOneClickBuyRollsMediator>();
			mediationBinder.Bind<ChargeButtonView>().To<ChargeButtonMediator>();
			mediationBinder.Bind<TrainSystemView>().To<TrainSystemMediator>();
			mediationBinder.Bind<PopupChargeHelpView>().To<PopupChargeHelpMediator>();
			mediationBinder.Bind<DieView>().To<DieMediator>();
            mediationBinder.Bind<SimpleInventoryPanelView>().To<SimpleInventoryPanelMediator>();
            mediationBinder.Bind<BottomPanelView>().To<BottomPanelMediator>();
            mediationBinder.Bind<LayoutGameView>().To<LayoutGameMediator>();
            mediationBinder.Bind<SelectThemePanelView>().To<SelectThemePanelMediator>();
			mediationBinder.Bind<TutorialBoxView>().To<TutorialBoxMediator>();
            mediationBinder.Bind<LandmarkBarView>().To<LandmarkBarMediator>();
            mediationBinder.Bind<ComingSoonPanelView>().To<ComingSoonPanelMediator>();
			mediationBinder.Bind<MissionPanelView>().To<MissionPanelMediator>();
			mediationBinder.Bind<TransitionSequenceView>().To<TransitionSequenceMediator>();
			mediationBinder.Bind<TransitionBoardView>().To<TransitionBoardMediator>();
			mediationBinder.Bind<TransitionTileView>().To<TransitionTileMediator>();
			mediationBinder.Bind<DependencyBunniesManagerView>().To<DependencyBunniesManagerMediator>();
			mediationBinder.Bind<MayorDependencyBunnyView>().To<MayorDependencyBunnyMediator>();
			mediationBinder.Bind<PoliceChiefDependencyBunnyView>().To<PoliceChiefDependencyBunnyMediator>();
			mediationBinder.Bind<NewMayorBunnyView>().To<NewMayorBunnyMediator>();
			mediationBinder.Bind<TournamentLeaderboardView>().To<TournamentLeaderboardMediator>();
			mediationBinder.Bind<TournamentPrizeCollectView>().To<TournamentPrizeCollectMediator>();
			mediationBinder.Bind<TournamentFutureView>().To<TournamentFutureMediator>();
			mediationBinder.Bind<TournamentCampaignUIView>().To<TournamentCampaignUIMediator>();
			mediationBinder.Bind<GlobalChallengeLeaderboardView>().To<GlobalChallengeLeaderboardMediator>();
			mediationBinder.Bind<ChallengePrizeCollectView>().To<ChallengePrizeCollectMediator>();
			mediationBinder.Bind<MultiplierPanelView>().To<MultiplierPanelMediator>();

			mediationBinder.Bind<PopupBeginPartyConfirmView>().To<PopupBeginPartyConfirmMediator>();
			mediationBinder.Bind<PartyManagerView>().To<PartyManagerMediator>();
			
			mediationBinder.Bind<FacebookFailSimulatorPanelView>().To<FacebookFailSimulatorPanelMediator>();




			//setup the command bindings
			commandBinder.Bind<CacheFriendsPicturesSignal>().To<CacheFriendsPicturesCommand>();
			// Each signal below runs its bound command when dispatched, with the signal's payload
			// available to the command.
			commandBinder.Bind<ActivateCardSignal>().To<ActivateCardCommand>();
			commandBinder.Bind<ReconnectSignal>().To<ReconnectCommand>();
			
			// InitializeBoardCommand is triggered by KickOffInitializeBoardSignal.
			// BoardDataLoadedSignal is registered next to it as one shared instance, so every
			// listener hears the same signal.
			commandBinder.Bind<KickOffInitializeBoardSignal>().To<InitializeBoardCommand>();
			injectionBinder.Bind<BoardDataLoadedSignal>().ToSingleton();

			commandBinder.Bind<FixPiggySignal>().To<FixPiggyCommand>();


			// Upgrade, dice, go-to-board, purchase and piggy bank flows are each split into a
			// Request binding and a Response binding. The two halves therefore run as separate
			// dispatches with separate commands.
			commandBinder.Bind<RequestBuildingUpgradeSignal>().To<RequestBuildingUpgradeCommand>();
			commandBinder.Bind<ResponseBuildingUpgradeSignal>().To<ResponseBuildingUpgradeCommand>();
			commandBinder.Bind<ResponseLandingQuestPurchaseSuccessSignal>().To<ResponseLandingQuestPurchaseSuccessCommand>();
		
			// RequestSetResourcesSignal maps to AddPlayerResourcesCommand. The matching
			// ResponseSetResourcesSignal further down has no command, only a shared singleton
			// binding.
			commandBinder.Bind<RequestSetResourcesSignal>().To<AddPlayerResourcesCommand>();

		
			// Normal dice, attack dice and transition dice each bind three signals (request,
			// response and flow), with a separate command for each.
			commandBinder.Bind<RequestThrowDiceSignal>().To<RequestDiceThrowCommand>();		
			commandBinder.Bind<ResponseDiceThrowSignal>().To<ResponseDiceThrowCommand>();
			commandBinder.Bind<StartDiceFlowSignal>().To<DiceFlowCommand>();


			commandBinder.Bind<MovePlayerSignal>().To<MovePlayerCommand>();
			// Pooled() makes the command binder reuse PlayerSteppedCommand instances across
			// dispatches, so the command must not carry state from one dispatch into the next.
			commandBinder.Bind<PlayerSteppedSignal>().To<PlayerSteppedCommand>().Pooled();
			commandBinder.Bind<MovePlayerFinishedSignal>().To<MovePlayerFinishedCommand>();

			
			commandBinder.Bind<RequestAttackDiceThrowSignal>().To<RequestAttackDiceThrowCommand>();
			commandBinder.Bind<ResponseAttackDiceThrowSuccessSignal>().To<ResponseAttackDiceThrowSuccessCommand>();
			commandBinder.Bind<StartAttackDiceFlowSignal>().To<AttackDiceFlowCommand>();

			
			// Attack movement uses its own move and finish signals, separate from MovePlayerSignal
			// and MovePlayerFinishedSignal above.
			commandBinder.Bind<AttackMovePlayerSignal>().To<AttackMovePlayerCommand>();
			commandBinder.Bind<AttackMovePlayerFinishedSignal>().To<AttackMovePlayerFinishedCommand>();

			
			commandBinder.Bind<RequestTransitionDiceThrowSignal>().To<RequestTransitionDiceThrowCommand>();
			commandBinder.Bind<ResponseTransitionDiceThrowSignal>().To<ResponseTransitionDiceThrowCommand>();
			commandBinder.Bind<StartTransitionDiceFlowSignal>().To<TransitionDiceFlowCommand>();

			
			// Transition movement has only a start command. TransitionPlayerSteppedSignal and
			// TransitionMovePlayerFinishedSignal are bound further down as plain shared signals
			// with no command.
			commandBinder.Bind<TransitionMovePlayerSignal>().To<TransitionMovePlayerCommand>();
			
			
			commandBinder.Bind<SendPoliceQuestAnalyticSignal>().To<SendPoliceQuestAnalyticCommand>();
			
			
			commandBinder.Bind<LocalTimerFinishedCountingSignal>().To<LocalTimerFinishedCountingCommand>();


			// Go-to-board has separate success and failure commands, plus
			// GotBackToPlayerBoardSignal, so handling for a failed response lives in its own
			// command.
			commandBinder.Bind<RequestGoToBoardSignal>().To<RequestGoToBoardCommand>();
			commandBinder.Bind<ResponseGoToBoardSuccessSignal>().To<ResponseGoToBoardSuccessCommand>();
			commandBinder.Bind<ResponseGoToBoardFailedSignal>().To<ResponseGoToBoardFailedCommand>();
			commandBinder.Bind<GotBackToPlayerBoardSignal>().To<GotBackToPlayerBoardCommand>();


			commandBinder.Bind<ResponseInviteAllFriendsSuccessSignal>().To<ResponseInviteAllFriendsSuccessCommand>();
			commandBinder.Bind<RequestLeaderboardSignal>().To<RequestLeaderboardCommand>();
			commandBinder.Bind<RequestItemPurchaseSignal>().To<RequestPurchaseItemCommand>();
			commandBinder.Bind<ResponseItemPurchaseSignal>().To<ResponsePurchaseItemCommand>();
			commandBinder.Bind<ChangeAppearanceRequestSignal>().To<ChangeAppearanceRequestCommand>();
			commandBinder.Bind<ResponseChangeAppearanceSuccessSignal>().To<ResponseChangeAppearanceSuccessCommand>();

			
			commandBinder.Bind<RequestPiggyBankMiniGameResultSignal>().To<RequestPiggyBankSubmitResultCommand>();
			commandBinder.Bind<ResponsePiggyBankMiniGameResultSignal>().To<ResponsePiggyBankReceiveResultCommand>();

			commandBinder.Bind<SetupLocalNotificationsSignal>().To<SetupLocalNotificationsCommand>();
			// Application pause, quit and focus each run their own command; ApplicationBackSignal,
			// bound later, has no command.
			commandBinder.Bind<ApplicationPauseSignal>().To<ApplicationPauseCommand>();
			commandBinder.Bind<ApplicationQuitSignal>().To<ApplicationQuitCommand>();
			commandBinder.Bind<ApplicationFocusSignal>().To<ApplicationFocusCommand>();

		
			commandBinder.Bind<ModifyCurrentBoardOwnerScoreSignal>().To<ModifyCurrentBoardOwnerScoreCommand>();
			commandBinder.Bind<ModifyCurrentBoardOwnerResourcesSignal>().To<ModifyCurrentBoardOwnerResourcesCommand>();

			commandBinder.Bind<CollectJailFineSignal>().To<CollectJailFineCommand>();
			
			// ConnectToFacebookSignal runs ReconnectAsFacebookCommand. The names differ, so search
			// by the command name when tracing this flow.
			commandBinder.Bind<ConnectToFacebookSignal>().To<ReconnectAsFacebookCommand>();
			commandBinder.Bind<StartNotEnoughRollsSignal>().To<NotEnoughRollsCommand>();
			commandBinder.Bind<DisplayLoginRewardsSignal>().To<DisplayLoginRewardsCommand>();

		
			commandBinder.Bind<ChangeMusicSignal>().To<ChangeMusicCommand>();
			commandBinder.Bind<PlayerResourcesModifiedSignal>().To<AnalyticsUpdatePlayerResourcesCommand>();
			// PlayerDataChangedSignal and QuestDataChangedSignal both run
			// UpdateAffordableQuestsCommand, so a change on either side triggers the same command.
			commandBinder.Bind<PlayerDataChangedSignal>().To<UpdateAffordableQuestsCommand>();
			commandBinder.Bind<QuestDataChangedSignal>().To<UpdateAffordableQuestsCommand>();
			commandBinder.Bind<ResponseLeaderboardSignal>().To<ResponseLeaderboardCommand>();

			commandBinder.Bind<UpdateServerSettingsSignal>().To<UpdateServerSettingsCommand>();
			commandBinder.Bind<LoadNewsSignal>().To<LoadNewsCommand>();
			commandBinder.Bind<SaveLatestNewsTimeSignal>().To<SaveLatestNewsTimeCommand>();
			commandBinder.Bind<AppsflyerProcessConversionDataSignal>().To<AppsflyerProcessConversionDataCommand>();
			commandBinder.Bind<CleanQuestsSignal>().To<CleanQuestsCommand>();

			commandBinder.Bind<ReportAnalyticsErrorSignal>().To<AnalyticsReportErrorCommand>();
			commandBinder.Bind<ReportAnalyticsFacebookConnectedSignal>().To<AnalyticsReportFacebookConnectedCommand>();

		
		
			commandBinder.Bind<UpgradePerkSelectedSignal>().To<ResponseSelectUpgradePerkCommand>();
		
			
			commandBinder.Bind<ShowTournamentPrizeCollectPopupSignal>().To<ShowTournamentPrizeCollectPopupCommand>();
			commandBinder.Bind<ShowChallengePrizeCollectPopupSignal>().To<ShowChallengePrizeCollectPopupCommand>();

			commandBinder.Bind<StartMayorChatSignal>().To<MayorChatCommand>();
			
			commandBinder.Bind<ShowDistrictAreaSignal>().To<ShowDistrictAreaCommand>();
			
			//misc bindings that don't fit anywhere else yet
			injectionBinder.Bind<ContextBeingDestroyedSignal>().ToSingleton();
			// Signals bound with only ToSingleton have no command; they are shared event channels.
			// Because each is a single instance, a listener added through any injector hears
			// dispatches made through every other injector. Without ToSingleton, each injector
			// would get its own unconnected copy.
			injectionBinder.Bind<TwitterPopupClosedSignal>().ToSingleton();
			injectionBinder.Bind<IBKCardDeckService>().To<BKCardDeckService>().ToSingleton();


			injectionBinder.Bind<LiveNewsWillHideSignal>().ToSingleton();
			injectionBinder.Bind<LiveNewsDidHideSignal>().ToSingleton();
			injectionBinder.Bind<LiveNewsWillShowSignal>().ToSingleton();
			injectionBinder.Bind<SidePanelContentWillChangeSignal>().ToSingleton();
			injectionBinder.Bind<MainMenuButtonClickedSignal>().ToSingleton();
			injectionBinder.Bind<ResponseLoginSuccessSignal>().ToSingleton();
			injectionBinder.Bind<PlayPreExpandAnimationSignal>().ToSingleton();
			injectionBinder.Bind<ThrowDiceStatusSignal>().ToSingleton();
			injectionBinder.Bind<PlayPostExpandAnimationSignal>().ToSingleton();
			injectionBinder.Bind<BoardExpandAnimationsFinishedSignal>().ToSingleton();
			injectionBinder.Bind<SidePanelWillAppearSignal>().ToSingleton();
			injectionBinder.Bind<SidePanelWillDisappearSignal>().ToSingleton();
			injectionBinder.Bind<MainMenuIconClickedSignal>().ToSingleton();
			injectionBinder.Bind<ShowSettingsSignal>().ToSingleton();
			injectionBinder.Bind<ShowInvitePanelSignal>().ToSingleton();
			injectionBinder.Bind<ShowMainMenuSignal>().ToSingleton();
			injectionBinder.Bind<ShowNewsPanelSignal>().ToSingleton();
			injectionBinder.Bind<HideSettingsSignal>().ToSingleton();
			injectionBinder.Bind<CreditsClickedSignal>().ToSingleton();
			injectionBinder.Bind<BoardCreationFinishedSignal>().ToSingleton();
			injectionBinder.Bind<OwnBoardDataInitializedSignal>().ToSingleton();
			// The train system and local player services sit among the signals but are ordinary
			// singletons.
			injectionBinder.Bind<ITrainSystemService>().To<TrainSystemService>().ToSingleton();
			injectionBinder.Bind<ILocalPlayerService>().To<LocalPlayerService>().ToSingleton();
			injectionBinder.Bind<DieHitGroundSignal>().ToSingleton();
			injectionBinder.Bind<HideCardAnimationFinished>().ToSingleton();
			injectionBinder.Bind<ShowCardAnimationFinished>().ToSingleton();
			injectionBinder.Bind<DiceAnimationStartedSignal>().ToSingleton();
			injectionBinder.Bind<DiceIdChangedSignal>().ToSingleton();
			injectionBinder.Bind<ShowDiceThrowSignal>().ToSingleton();
			injectionBinder.Bind<ShowPlayerMoveSignal>().ToSingleton();
			injectionBinder.Bind<ShowTransitionPlayerMoveSignal>().ToSingleton();
			injectionBinder.Bind<TransitionPlayerSteppedSignal>().ToSingleton();
			injectionBinder.Bind<TransitionMovePlayerFinishedSignal>().ToSingleton();
			injectionBinder.Bind<DiceFlowEndedSignal>().ToSingleton();
			injectionBinder.Bind<AttackDiceFlowEndedSignal>().ToSingleton();
			injectionBinder.Bind<GatchaStateChanged>().ToSingleton();
			injectionBinder.Bind<PlayerHardMovedSignal>().ToSingleton();
			injectionBinder.Bind<SelfFocusPlayerSignal>().ToSingleton();
			injectionBinder.Bind<BuildingDataChangedSignal>().ToSingleton();
			injectionBinder.Bind<QuickExpansionAvailableSignal>().ToSingleton();
			injectionBinder.Bind<BoardGraphicChangedSignal>().ToSingleton();
			injectionBinder.Bind<QuestViewOpenedSignal>().ToSingleton();
			injectionBinder.Bind<ShowBunnysPointingToQuestSignal>().ToSingleton();
			injectionBinder.Bind<DispatchPoliceToTileSignal>().ToSingleton();
			injectionBinder.Bind<DispatchMultiplePoliceToTilesSignal>().ToSingleton();
			injectionBinder.Bind<PoliceArrivedToTileSignal>().ToSingleton();
			injectionBinder.Bind<BuildingTakenOverDuringAttackSignal>().ToSingleton();
			injectionBinder.Bind<BuildingTakenBackSignal>().ToSingleton();
			injectionBinder.Bind<BoardInitializedSignal>().ToSingleton();
			injectionBinder.Bind<BuildingFixedSignal>().ToSingleton();
			injectionBinder.Bind<BuildingDamagedSignal>().ToSingleton();
			injectionBinder.Bind<BuildingBonusClaimedSignal>().ToSingleton();
			injectionBinder.Bind<PlayBuildingDestroyMiniGameSignal>().ToSingleton();
			injectionBinder.Bind<MiniGameFinishedSignal>().ToSingleton();
			injectionBinder.Bind<PiggyBankAttackedSignal>().ToSingleton();

			injectionBinder.Bind<ToggleAdminPanelSignal>().ToSingleton();
			injectionBinder.Bind<JailPlayerInstantSignal>().ToSingleton();
			injectionBinder.Bind<JailPlayerSignal>().ToSingleton();
			injectionBinder.Bind<RefreshPoliceCarsSignal>().ToSingleton();
			injectionBinder.Bind<UnJailPlayerToHomeSignal>().ToSingleton();
			injectionBinder.Bind<TrainUIPlayerButtonClickedSignal>().ToSingleton();
			injectionBinder.Bind<ShowTrainUISignal>().ToSingleton();
			injectionBinder.Bind<SelectAttackTargetSignal>().ToSingleton();
			injectionBinder.Bind<BackPanelViewClickSignal>().ToSingleton();
			injectionBinder.Bind<BackPanelViewPointerDownSignal>().ToSingleton();
			injectionBinder.Bind<BackPanelViewPointerUpSignal>().ToSingleton();
			injectionBinder.Bind<BackPanelLongPressSignal>().ToSingleton();
			injectionBinder.Bind<BackPanelWorldObjectClickedSignal>().ToSingleton();
			injectionBinder.Bind<BackPanelWorldObjectMissedSignal>().ToSingleton();
			injectionBinder.Bind<BoardDataUpdatedSignal>().ToSingleton();
			injectionBinder.Bind<UpgradeAnimationCompleteSignal>().ToSingleton();
			injectionBinder.Bind<EndOutOfRollsSignal>().ToSingleton();
			injectionBinder.Bind<PresentThemeSelectionSignal>().ToSingleton();
			injectionBinder.Bind<ApplicationBackSignal>().ToSingleton();
			injectionBinder.Bind<DoneUpdatingPopulationGraduallySignal>().ToSingleton();

			injectionBinder.Bind<ShadowRecordSignal>().ToSingleton();
			injectionBinder.Bind<ApplyingNewBoardSignal>().ToSingleton();
			injectionBinder.Bind<MayorChatEndedSignal>().ToSingleton();
			injectionBinder.Bind<ChooseJailActionResponseReceivedSignal>().ToSingleton();

			//tournament
			injectionBinder.Bind<ShowTournamentBarTimerSignal>().ToSingleton();
			injectionBinder.Bind<TournamentEndedSuccessfullySignal>().ToSingleton();
			injectionBinder.Bind<TournamentScoreEarnedSignal>().ToSingleton();
			injectionBinder.Bind<TournamentPrizeCollectOpenedSignal>().ToSingleton();
			injectionBinder.Bind<TournamentPrizeCollectClosedSignal>().ToSingleton();
			injectionBinder.Bind<RequestCloseTournamentCampaignUISignal>().ToSingleton();
			injectionBinder.Bind<TournamentSubViewShownSignal>().ToSingleton();

			//challenge
			injectionBinder.Bind<ShowChallengeBarTimerSignal>().ToSingleton();
			injectionBinder.Bind<ChallengeEndedSuccessfullySignal>().ToSingleton();
			injectionBinder.Bind<ChallengeScoreEarnedSignal>().ToSingleton();

			injectionBinder.Bind<StealFlowEndedSignal>().ToSingleton();

			injectionBinder.Bind<ShowGatchaSignal>().ToSingleton();
			injectionBinder.Bind<GatchaFullyShownSignal>().ToSingleton();
			injectionBinder.Bind<GatchaFullyHiddenSignal>().ToSingleton();
			injectionBinder.Bind<HideGatchaSignal>().ToSingleton();
			injectionBinder.Bind<VendingMachineEnterAnimationStartedSignal>().ToSingleton();
			injectionBinder.Bind<OpenBoxAnimationStartedSignal>().ToSingleton();
			injectionBinder.Bind<OpenBoxAnimationFinishedSignal>().ToSingleton();
		
			injectionBinder.Bind<ShowLeaderboardPanelSignal>().ToSingleton();
			injectionBinder.Bind<FacebookInviteFinishedSignal>().ToSingleton();
			injectionBinder.Bind<OpenInventoryPanelSignal>().ToSingleton();
			injectionBinder.Bind<ThemeChangedSignal>().ToSingleton();
			injectionBinder.Bind<ThemeSelectionClosedSignal>().ToSingleton();
			injectionBinder.Bind<AvatarChangeAppearanceSignal>().ToSingleton();
			injectionBinder.Bind<OpenShopSignal>().ToSingleton();
			injectionBinder.Bind<ShopClosedSignal>().ToSingleton();
			injectionBinder.Bind<ShopDidDisappearSignal>().ToSingleton();
			injectionBinder.Bind<PostSuccessfulItemPurchaseSignal>().ToSingleton();
			injectionBinder.Bind<PostFailedItemPurchaseSignal>().ToSingleton();
			injectionBinder.Bind<StartCardFlowSignal>().ToSingleton();
			injectionBinder.Bind<CardDismissedSignal>().ToSingleton();
			injectionBinder.Bind<HideCardGodRaysEffectSignal>().ToSingleton();
			injectionBinder.Bind<ShowCardGodRaysEffectSignal>().ToSingleton();

			injectionBinder.Bind<BottomPanelViewCloseSignal>().ToSingleton();
			injectionBinder.Bind<BottomPanelViewOpenSignal>().ToSingleton();

			//Layouts
			injectionBinder.Bind<ILayoutQuestService>().Bind<ILayoutQuestServiceUpdator>().To<LayoutQuestService>().ToSingleton();

			//ResourcesIndication
			injectionBinder.Bind<IResourcesIndicationService>().Bind<IResourcesIndicationServiceUpdator>().To<ResourcesIndicationService>().ToSingleton();
			// ResourceEffectService is a singleton separate from ResourcesIndicationService. Just
			// above, ResourcesIndicationService is reachable through both
			// IResourcesIndicationService and IResourcesIndicationServiceUpdator as one shared
			// instance, and LayoutQuestService is bound the same way. ResourceEffectService is
			// also created early in postBindings.
			injectionBinder.Bind<IResourceEffectService>().To<ResourceEffectService>().ToSingleton();

			//Inventory
			injectionBinder.Bind<InventoryDataChangedSignal>().ToSingleton();
			injectionBinder.Bind<InventoryPanelOpenedSignal>().ToSingleton();

			injectionBinder.Bind<InventoryDidDisappearSignal>().ToSingleton();
			injectionBinder.Bind<IEngageButtonService>().To<EngageButtonService>().ToSingleton();
			injectionBinder.Bind<LandmarkEnterPlaceDisplaceModeSignal>().ToSingleton();
			injectionBinder.Bind<LandmarkExitPlaceDisplaceModeSignal>().ToSingleton();
			injectionBinder.Bind<LandmarksButtonUnlockedSignal>().ToSingleton();
			injectionBinder.Bind<ResponseSetResourcesSignal>().ToSingleton();

			// These are concrete classes bound as singletons, so separate commands that inject one
			// of them share the same object and can hand data along a sequence.
			injectionBinder.Bind<LoginContext>().ToSingleton();
			injectionBinder.Bind<StealContext>().ToSingleton();
			injectionBinder.Bind<CardContext>().ToSingleton();

			//popups
			injectionBinder.Bind<ShowPopupSignal>().ToSingleton();
			injectionBinder.Bind<HidePopupSignal>().ToSingleton();
			injectionBinder.Bind<LoadingPopupSignal>().ToSingleton();
			injectionBinder.Bind<JailFineCollectedSignal>().ToSingleton();

			// This signal is a shared singleton here and is also given a command sequence in
			// BindTrainSequences, which runs later in this method.
			injectionBinder.Bind<StartTravelBackToOwnBoardTrainSequenceSignal>().ToSingleton();
			injectionBinder.Bind<ApplyNewThemeSignal>().ToSingleton();
			injectionBinder.Bind<InitUIPanelSignal>().ToSingleton();
			injectionBinder.Bind<OpenUIPanelSignal>().ToSingleton();
			injectionBinder.Bind<CloseUIPanelSignal>().ToSingleton();
			injectionBinder.Bind<UIPanelClosedSignal>().ToSingleton();
			injectionBinder.Bind<UIPanelOpenedSignal>().ToSingleton();
			injectionBinder.Bind<OpenLandmarkBarSignal>().ToSingleton();
			injectionBinder.Bind<OpenMissionPanelSignal>().ToSingleton();
			injectionBinder.Bind<InstantLoginCompletedSignal>().ToSingleton();
			injectionBinder.Bind<SetMainUIVisibilitySignal>().ToSingleton();
			injectionBinder.Bind<NewsSortedSignal>().ToSingleton();
			injectionBinder.Bind<FinishedSavingLatestNewsTimeSignal>().ToSingleton();
			injectionBinder.Bind<DependencyUpgradedSignal>().ToSingleton();
			injectionBinder.Bind<PreLevelUpSignal>().ToSingleton();
			injectionBinder.Bind<LevelUpSignal>().ToSingleton();
			injectionBinder.Bind<LevelUpPanelOpenedSignal>().ToSingleton();
			injectionBinder.Bind<LevelUpPanelClosedSignal>().ToSingleton();

			injectionBinder.Bind<ITownHallService>().To<TownHallService>().ToSingleton();

			injectionBinder.Bind<PlayerCompletedSetSignal>().ToSingleton();
			injectionBinder.Bind<CompleteSetClosedSignal>().ToSingleton();
			injectionBinder.Bind<DisplayAffordableQuestsSignal>().ToSingleton();
			injectionBinder.Bind<LandingQuestUpdatedSignal>().ToSingleton();

			injectionBinder.Bind<DiceHideSignal>().ToSingleton();
			injectionBinder.Bind<QuickRecoveryActivatedSignal>().ToSingleton();
			// StartupSequenceCompleteCommand sits part-way through the startup sequence, with five
			// more commands after it.
			injectionBinder.Bind<StartupSequenceCompleteSignal>().ToSingleton();
			injectionBinder.Bind<NavigationOfferSetupSignal>().ToSingleton();
			injectionBinder.Bind<ShopResourceBoughtSignal>().ToSingleton();
			injectionBinder.Bind<PlayerIncomeChangedSignal>().ToSingleton();
			injectionBinder.Bind<UnJailPlayerAndStaySignal>().ToSingleton();
			injectionBinder.Bind<ShowFriendsManagementSignal>().ToSingleton();
			injectionBinder.Bind<CurrentFriendsBadgeChangedSignal>().ToSingleton();

			injectionBinder.Bind<LandmarksCapUpdatedSignal>().ToSingleton();
			injectionBinder.Bind<LandmarkActionPerformedSignal>().ToSingleton();
			injectionBinder.Bind<LandmarkLandedSignal>().ToSingleton();
			injectionBinder.Bind<BuildingClickedSignal>().ToSingleton();
			injectionBinder.Bind<UpgradeAnimationStartedSignal>().ToSingleton();
			injectionBinder.Bind<LandmarkSelectedForUseSignal>().ToSingleton();
			injectionBinder.Bind<LandmarkLocationSelectedSignal>().ToSingleton();
			injectionBinder.Bind<LandmarkLocationHighlightSignal>().ToSingleton();
			injectionBinder.Bind<LandmarkRevertLocationRequestSignal>().ToSingleton();
			injectionBinder.Bind<LandmarkBarCancelClickedSignal>().ToSingleton();

			injectionBinder.Bind<PoliceRefreshOfferSettingsChangedSignal>().ToSingleton();

			injectionBinder.Bind<MayorSpeechStartedSignal>().ToSingleton();
			injectionBinder.Bind<PoliceRefreshOfferPurchasedSignal>().ToSingleton();

			injectionBinder.Bind<CutsceneHasStartPlayingSignal>().ToSingleton();
			injectionBinder.Bind<CutsceneHasEndedSignal>().ToSingleton();
			
			injectionBinder.Bind<TransitionBoardHasMovedSignal>().ToSingleton();
			injectionBinder.Bind<TransitionHasBegunSignal>().ToSingleton();
			injectionBinder.Bind<TransitionHasEndedSignal>().ToSingleton();
			injectionBinder.Bind<ITransitionSequenceService>().To<TransitionSequenceService>().ToSingleton();
			
			injectionBinder.Bind<ChangeMultiplierPanelVisibility>().ToSingleton();
			injectionBinder.Bind<MultiplierPanelVisibilityChangingSignal>().ToSingleton();

			injectionBinder.Bind<PartyAboutToStartSignal>().ToSingleton();
			injectionBinder.Bind<PartyStartedSignal>().ToSingleton();
			injectionBinder.Bind<PartyEndedSignal>().ToSingleton();

			injectionBinder.Bind<LayoutGameOperationDoneSignal>().ToSingleton();
			
			//Arresting services
			injectionBinder.Bind<IJailService>().To<JailService>();

			//fake requests
			injectionBinder.Bind<IFullStateRequestHasher>().To<FullStateRequestHasher>().ToSingleton();
			// FullStateUpdateSignal runs FullStateUpdateCommand; the request hasher bound just
			// above is a singleton.
			commandBinder.Bind<FullStateUpdateSignal>().To<FullStateUpdateCommand>();


			// TimerRunner is added as a component to the helper GameObject, not the context view,
			// and bound by value. TearDownTimeRunner destroys this component when the context is
			// torn down.
			var timeRunner = JellyMonoHelper.HelperGameObject.gameObject.AddComponent<TimerRunner>();
			injectionBinder.Bind<ITimerRunner>().ToValue(timeRunner);

			// Sequence bindings come last. BindTutorialSequence must run in this pass because
			// SetupRealTimeMessageServices in postBindings resolves the ITutorialEventProvider
			// that it binds.
			BindStartupSequence();
			BindInstantLoginSequence();
			BindStealSequence();
			BindTrainSequences();
			BindTutorialSequence();
			BindRewardVideoSequence();
		}

		/// <summary>
		/// Binds the seven-step reward video card flow.
		/// </summary>
		private void BindRewardVideoSequence()
		{
			// InSequence runs the commands one after another, each starting only when the previous
			// one finishes. A retained command holds the chain until it is released, and a failed
			// one stops the rest. ActivateCardCommand here is the same command that
			// ActivateCardSignal runs on its own.
			commandBinder.Bind<StartRewardVideoCardSequenceSignal>().InSequence()
				.To<RewardVideoSequenceTakeCardCommand>()
				.To<RewardVideoSequenceDisplayVideoCommand>()
				.To<RewardVideoSequenceGetRewardCommand>()
				.To<RewardVideoSequenceRevealRewardCardCommand>()
				.To<RewardVideoSequenceHideCardCommand>()
				.To<ActivateCardCommand>()
				.To<RewardVideoSequenceAnalyticsCommand>();
		}

		/// <summary>
		/// Binds the tutorial's shared context and event provider, then the tutorial step sequence.
		/// </summary>
		private void BindTutorialSequence()
		{
			// TutorialContext is a singleton, so every tutorial command that injects it sees the
			// same instance.
			injectionBinder.Bind<TutorialContext>().ToSingleton();
			// The event provider singleton is resolved again in SetupRealTimeMessageServices and
			// passed to the remote event service configuration.
			injectionBinder.Bind<ITutorialEventProvider>().To<TutorialEventProvider>().ToSingleton();


			BindNoCashTutorialSequence();
		}

		private void BindNoCashTutorialSequence()
		{
			// Nineteen steps in fixed order, and a failing step halts everything after it. For
			// example, if TutorialStealCommand, the 17th, fails, TutorialGetCardCommand and
			// TutorialCompletedCommand never run.
			commandBinder.Bind<StartTutorialSignal>().InSequence()
				.To<StartTutorialCommand>()
				.To<TutorialChooseAvatarCommand>()
				.To<TutorialNoGainFirstRollCommand>()
				.To<TutorialGetPiggyBankCommand>()
				.To<TutorialShowFirstQuest>()
				.To<TutorialBuyFirstQuestCommand>()
				.To<TutorialWaitForPoliceQuestCommand>()
				.To<TutorialWaitForTrainQuestCommand>()
				.To<TutorialFirstVisitorCommand>()
				.To<TutorialTakeBackFromVisitorCommand>()
				.To<TutorialGenerateCopCommand>()
				.To<TutorialFirstRemoteVisitCommand>()
				.To<TutorialSecondVisitorCommand>()
				.To<TutorialCollectJailFineCommand>()
				.To<TutorialExpandBoardCommand>()
				.To<TutorialSecondRemoteVisitCommand>()
				.To<TutorialStealCommand>()
				.To<TutorialGetCardCommand>()
				.To<TutorialCompletedCommand>();
		}

		/// <summary>
		/// A shorter login path than startup; it has no connectivity, configuration or social-login
		/// steps.
		/// </summary>
		private void BindInstantLoginSequence()
		{
			// Seven steps. LoginCommand, PostLoginCommand, AppsflyerPostLoginCommand,
			// PreloadShopImagesCommand and InitializeCutsceneSubsystemsCommand also appear in the
			// startup sequence, so changes to them affect both paths.
			commandBinder.Bind<StartInstantLoginSignal>().InSequence()
				.To<StartInstantLoginCommand>()
				.To<LoginCommand>()
				.To<PostLoginCommand>()
				.To<AppsflyerPostLoginCommand>()
				.To<PreloadShopImagesCommand>()
				.To<CompleteInstantLoginCommand>()
				.To<InitializeCutsceneSubsystemsCommand>();
		}

		private void BindStealSequence()
		{
			// Five steps from PreStealCommand to PostStealCommand. StealFlowEndedSignal and
			// StealContext are bound separately above as shared singletons.
			commandBinder.Bind<StartStealFlowSignal>().InSequence()
				.To<PreStealCommand>()
				.To<ShowStealSelectionCommand>()
				.To<SendStealSelectionCommand>()
				.To<ShowStealResultCommand>()
				.To<PostStealCommand>();
		}


		/// <summary>
		/// Binds the two train journeys, which share TrainSequenceLoadPlayerToTrainCommand and
		/// TrainSequenceUnloadPlayerFromTrainCommand.
		/// </summary>
		private void BindTrainSequences()
		{
			// Outbound journey in six steps: the player is loaded before departure and unloaded
			// after arrival.
			commandBinder.Bind<StartTravelToRemoteBoardTrainSequenceSignal>().InSequence()
				.To<TrainSequenceInitiallyEnterLocalBoardCommand>()
				.To<TrainSequenceLoadPlayerToTrainCommand>()
				.To<TrainSequenceDepartToRemoteBoardSelectionCommand>()
				.To<TrainSequenceBoardSelectionCommand>()
				.To<TrainSequenceArriveFromLoopToBoardCommand>()
				.To<TrainSequenceUnloadPlayerFromTrainCommand>();

			// Return journey in five steps, beginning with TrainSequenceDisableInputCommand and
			// ending with TrainSequenceFinallyLeaveLocalBoardCommand.
			commandBinder.Bind<StartTravelBackToOwnBoardTrainSequenceSignal>().InSequence()
				.To<TrainSequenceDisableInputCommand>()
				.To<TrainSequenceLoadPlayerToTrainCommand>()
				.To<TrainSequenceDepartFromRemoteToLocalBoardCommand>()
				.To<TrainSequenceUnloadPlayerFromTrainCommand>()
				.To<TrainSequenceFinallyLeaveLocalBoardCommand>();
		}


		/// <summary>
		/// Binds the StartSignal sequence and the LoadedGameVisibleSignal sequence.
		/// </summary>
		private void BindStartupSequence()
		{
			// Twenty-four steps, run by the dispatch in Start. For example, if LoginCommand, the
			// 12th, fails, the remaining twelve, including PostLoginCommand and
			// RegisterPushNotificationsCommand, never run. InitializeVideoRewardAdapterCommand,
			// the 13th, can use the adapter because postBindings binds it before Start dispatches.
			commandBinder.Bind<StartSignal>().InSequence()
				.To<StartCommand>()
				.To<CheckConnectivityCommand>()
				.To<PreLoginCommand>()
				.To<LoadConfigurationCommand>()
				.To<StartSocialLoginCommand>()
				.To<LoadGameSettingsCommand>()
				.To<WaitForPreLoginCommand>()
				.To<InitializeResourceProvidersCommand>()
				.To<ResourcePredictPreloadCommand>()
				.To<FacebookLoginCommand>()
				.To<WaitForSocialLoginCommand>()
				.To<LoginCommand>()
				.To<InitializeVideoRewardAdapterCommand>()
				.To<PostLoginCommand>()
				.To<CheckStartTutorialCommand>()
				.To<PostLoginAnalyticsCommand>()
				.To<AppsflyerPostLoginCommand>()
				.To<StartDownloadingUnavailableBuildingsCommand>()
				.To<StartupSequenceCompleteCommand>()
				.To<StartupMusicCommand>()
				.To<PreloadShopImagesCommand>()
				.To<NavigationButtonSetupCommand>()
				.To<RegisterPushNotificationsCommand>()
				.To<InitializeCutsceneSubsystemsCommand>();


			// Six steps, separate from the StartSignal chain; they run only when
			// LoadedGameVisibleSignal is dispatched.
			commandBinder.Bind<LoadedGameVisibleSignal>().InSequence()
				.To<OpenPartyPopupCommand>()
				.To<StartPendingLayoutGameCommand>()
				.To<OpenLevelUpPopupStartupCommand>()
				.To<SetLayoutQuestCutsceneCommand>()
				.To<HideFriendBadgeCommand>()
				.To<KickstartPostLoginSequenceCommand>();
		}

		/// <summary>
		/// Second binding pass, run after mapBindings, so every service bound there can be resolved
		/// here. The Setup helpers build objects that need configuration data or scene objects and
		/// bind them before StartSignal is dispatched.
		/// </summary>
		protected override void postBindings()
		{
			// The configuration manager and the logging service are each resolved once and passed
			// to the helpers that need them.
			IConfigurationManager configurationManager = injectionBinder.GetInstance<IConfigurationManager>();
			IBKLoggingService loggingService = injectionBinder.GetInstance<IBKLoggingService>();

			SetupDebugCanvas(configurationManager);
			// FindObjectOfType searches the whole loaded scene, unlike the context-view search in
			// mapBindings. The automation connector receives its own configuration section.
			UnityEngine.Object.FindObjectOfType<BKTestingAutomationConnector>().Initialize(configurationManager.GetConfiguration<AutomationTestingConfiguration>());
			// Helper order matters where one helper relies on an earlier binding.
			// SetupRealTimeMessageServices needs the mediator and the tutorial event provider
			// bound in mapBindings, and the server communicator gets the logging service resolved
			// above.
			SetupPushNotifications(configurationManager);
			SetupInfraLogging(configurationManager, loggingService);
			SetupVideoRewards(configurationManager);
			SetupAnalytics(configurationManager);
			SetupServerCommunicator(configurationManager, loggingService);
			SetupAudio(configurationManager);
			SetupEffects(configurationManager);
			SetupRealTimeMessageServices(configurationManager);
			SetupPhotoBooths();
			SetupAvatarInfoPanelManager();

			//services that need to be instantiated early
			injectionBinder.GetInstance<IBuildingResourceProvider>();
			// Resolving these singletons now creates them during setup rather than on first
			// injection, so their construction and injection happen before StartSignal's commands
			// run.
			injectionBinder.GetInstance<IFriendshipPrizeService>();
			injectionBinder.GetInstance<IResourceEffectService>();
			injectionBinder.GetInstance<ILayoutGameService>();

			// Cleanup is hooked only after every setup helper has run.
			PrepareForDeath();

			// The base pass runs last, after every binding this override adds.
			base.postBindings();
		}

		/// <summary>
		/// Subscribes Cleanup to the shared ContextBeingDestroyedSignal.
		/// </summary>
		private void PrepareForDeath()
		{
			ContextBeingDestroyedSignal destroySignal = injectionBinder.GetInstance<ContextBeingDestroyedSignal>();
			// AddOnce removes the listener after its first call, so a second dispatch of the
			// destroy signal does not run Cleanup again.
			destroySignal.AddOnce(Cleanup);
		}

		/// <summary>
		/// Creates the video reward adapter from its configuration section and binds that exact
		/// instance.
		/// </summary>
		private void SetupVideoRewards(IConfigurationManager configurationManager)
		{
			BKVideoRewardConfiguration config = configurationManager.GetConfiguration<BKVideoRewardConfiguration>();
			var adapter = new BKVideoRewardAdapter(config);
			injectionBinder.Bind<IBKVideoRewardAdapter>().ToValue(adapter);
		}

		/// <summary>
		/// Binds the analytics manager and the billing analytics reporter as singletons, then
		/// creates the reporter at once.
		/// </summary>
		private void SetupAnalytics(IConfigurationManager configurationManager)
		{
			injectionBinder.Bind<IBKAnalyticsManager>().To<BKAnalyticsManager>().ToSingleton();
			injectionBinder.Bind<IBillingAnalyticsReporter>().To<BillingAnalyticsReporter>().ToSingleton();

			// The result is discarded; the call constructs the singleton now rather than when it
			// is first injected.
			injectionBinder.GetInstance<IBillingAnalyticsReporter>();
		}

		/// <summary>
		/// Called from mapBindings, unlike the other Setup helpers, which run in postBindings.
		/// </summary>
		private void SetupFacebook()
		{
			injectionBinder.Bind<IFacebookManager>().To<FacebookManager>().ToSingleton();
			injectionBinder.Bind<IBKFacebookService>().To<BKFacebookService>().ToSingleton();
		}

		/// <summary>
		/// Initializes the scene's debug console canvas from configuration and registers it with
		/// the display manager through a wrapper.
		/// </summary>
		private void SetupDebugCanvas(IConfigurationManager configurationManager)
		{
			var debugCanvas = UnityEngine.Object.FindObjectOfType<DebugConsoleCanvas>();
			var configuration = configurationManager.GetConfiguration<DebugConsoleConfiguration>();
			// IsEnabled from DebugConsoleConfiguration decides how the canvas is initialized; the
			// wrapper is registered either way.
			debugCanvas.Initialize(configuration.IsEnabled);

			var adapter = new DebugConsoleWrapper(debugCanvas);
			var displayManager = injectionBinder.GetInstance<IDisplayManager>();
			// The wrapper is registered under IDebugConsoleDisplayer on the display manager
			// singleton bound in mapBindings.
			displayManager.RegisterDisplayer<IDebugConsoleDisplayer>(adapter);
		}

		/// <summary>
		/// Builds the push notification service in a separate MideRel.Ioc container and binds the
		/// result into this context's binder.
		/// </summary>
		private void SetupPushNotifications(IConfigurationManager configurationManager)
		{
			// The container holds the configuration manager and a property injector built over it,
			// both available when it constructs the service type.
			var container = new Container();
			container.Register<IConfigurationManager, IConfigurationManager>(configurationManager);
			container.RegisterPropertyInjector(new ConfigurationInjector(configurationManager));
			// The concrete type comes from PushNotificationsServiceFactory at run time, so this
			// binding does not name it.
			container.Register(typeof(IPushNotificationsService), PushNotificationsServiceFactory.GetPushNotificationsType());

			// The instance resolved from the container is bound as a singleton here.
			// RegisterPushNotificationsCommand, near the end of the startup sequence, runs after
			// this.
			injectionBinder.Bind<IPushNotificationsService>().To(container.Get<IPushNotificationsService>()).ToSingleton();
		}

		/// <summary>
		/// Creates the infra logging service from infra-logging and build configuration, and hooks
		/// the game's logging service into it as a source.
		/// </summary>
		private void SetupInfraLogging(IConfigurationManager configurationManager, IBKLoggingService loggingService)
		{
			var infraLoggingConfiguration = configurationManager.GetConfiguration<InfraLoggingConfiguration>();
			var buildConfiguration = configurationManager.GetConfiguration<BuildConfiguration>();

			// The game logger's MessageFilteringFunction is passed in, so the infra service is
			// given the same filter as the source it registers.
			var infraLoggingService = new InfraLoggingService(infraLoggingConfiguration, buildConfiguration, loggingService.MessageFilteringFunction);
			infraLoggingService.RegisterLogSource(loggingService);

			injectionBinder.Bind<IInfraLoggingService>().To(infraLoggingService);
		}

		/// <summary>
		/// Lets BKServerConfiguration build the server communicator, handing it the logging service
		/// and the injection binder itself.
		/// </summary>
		private void SetupServerCommunicator(IConfigurationManager configurationManager, IBKLoggingService loggingService)
		{
			BKServerConfiguration config = configurationManager.GetConfiguration<BKServerConfiguration>();
			IServerCommunicator serverCommunicator = config.Instatiate(loggingService, injectionBinder);
			injectionBinder.Bind<IServerCommunicator>().To(serverCommunicator).ToSingleton();
		}

		/// <summary>
		/// Finds the photo booth service anywhere in the scene and binds it by value.
		/// </summary>
		private void SetupPhotoBooths()
		{
			var photoBoothService = UnityEngine.Object.FindObjectOfType<BuildingPhotoBoothService>();
			injectionBinder.Bind<IBuildingPhotoBoothService>().ToValue(photoBoothService);
		}
		
		/// <summary>
		/// Finds the avatar info panel manager anywhere in the scene and binds that component by
		/// value.
		/// </summary>
		private void SetupAvatarInfoPanelManager()
		{
			var avatarInfoPanelManager = UnityEngine.Object.FindObjectOfType<AvatarInfoPanelManager>();
			injectionBinder.Bind<IAvatarInfoPanelManager>().ToValue(avatarInfoPanelManager);
		}

		/// <summary>
		/// Builds the audio stack only when audio configuration exists.
		/// </summary>
		private void SetupAudio(IConfigurationManager configurationManager)
		{
			var audioManagerConfiguration = configurationManager.GetConfiguration<AudioManagerConfiguration>();

			// With no AudioManagerConfiguration, IAudioManager, ISFXManager and IMusicManager stay
			// unbound, so anything that injects them depends on that configuration being present.
			if (audioManagerConfiguration == null)
			{
				return;
			}

			// One AudioManager is shared; the music and SFX managers are both constructed around
			// it, under the names Music and Sfx.
			var audioManager = new AudioManager();
			var musicManager = new MusicManager(audioManager, "Music");
			var sfxManager = new SFXManager(audioManager, "Sfx");

			// Configuration is applied to the audio manager after both wrappers have been given
			// it.
			audioManagerConfiguration.ConfigureAudioManager(audioManager);

			// All three are bound as the instances built here.
			injectionBinder.Bind<IAudioManager>().To(audioManager);
			injectionBinder.Bind<ISFXManager>().To(sfxManager);
			injectionBinder.Bind<IMusicManager>().To(musicManager);
		}

		/// <summary>
		/// Builds a pooled effect manager only when effect configuration exists; otherwise
		/// IEffectManager stays unbound.
		/// </summary>
		private void SetupEffects(IConfigurationManager configurationManager)
		{
			var configuration = configurationManager.GetConfiguration<EffectManagerConfiguration>();
			if (configuration == null)
			{
				return;
			}

			// The pooled manager is typed as IEffectManager, configured from the configuration
			// section, then bound.
			var effectManager = (IEffectManager) new PooledEffectManager();
			configuration.Configure(effectManager);

			injectionBinder.Bind<IEffectManager>().To(effectManager);
		}

		/// <summary>
		/// Connects the real-time remote event service to the game server mediator. Server
		/// responses go to the op log event provider, metadata changes from the service set the
		/// mediator's next request metadata, and missing sequence numbers make the mediator request
		/// the missing op logs.
		/// </summary>
		private void SetupRealTimeMessageServices(IConfigurationManager configurationManager)
		{
			// This is the mediator singleton from mapBindings; the teardown reads it back to
			// detach these handlers.
			var gameServerMediator = injectionBinder.GetInstance<IGameServerMediatorService>();
			// The op log provider is bound before the service check, so it stays bound even when
			// no service is created.
			var opLogEventProvider = new OpLogEventProvider();
			injectionBinder.Bind<IOpLogEventProvider>().To(opLogEventProvider);

			// Resolved from the binding made in BindTutorialSequence during mapBindings.
			var tutorialEventProvider = injectionBinder.GetInstance<ITutorialEventProvider>();

			var configuration = configurationManager.GetConfiguration<BKRemoteEventServiceConfiguration>();
			// The configuration decides which service to build and may return null.
			IBKRemoteEventService service = configuration.Instantiate(opLogEventProvider, tutorialEventProvider);

			// A null service means no event wiring and no IBKRemoteEventService binding. The
			// teardown checks that binding, so it unhooks nothing in this case.
			if (service == null)
			{
				return;
			}

			// Handlers are attached before Connect, so events the service raises once connected
			// already have a listener.
			gameServerMediator.ResponseReceived += opLogEventProvider.ProcessEventsFromResponse;
			service.RemotePlayerOplogMetadataChanged += gameServerMediator.SetNextRequestOpLogMetadata;
			service.MessageDispatchFailedDueToMissingSequenceNumbers += gameServerMediator.RequestMissingOpLogs;
			service.Connect();

			// Bound only after a successful setup, so this binding also marks that the handlers
			// are attached.
			injectionBinder.Bind<IBKRemoteEventService>().To(service);
		}

		/// <summary>
		/// Reverses SetupRealTimeMessageServices: it disconnects the service and removes the three
		/// handlers setup attached.
		/// </summary>
		private void TearDownRealTimeMessageServices()
		{
			// No binding means setup returned early and attached nothing.
			if (injectionBinder.GetBinding<IBKRemoteEventService>() == null)
			{
				return;
			}

			var gameServerMediator = injectionBinder.GetInstance<IGameServerMediatorService>();
			var opLogEventProvider = injectionBinder.GetInstance<IOpLogEventProvider>();
			var service = injectionBinder.GetInstance<IBKRemoteEventService>();

			// The service is disconnected before its handlers are detached, the reverse of setup,
			// where they were attached before Connect.
			service.Disconnect();
			service.RemotePlayerOplogMetadataChanged -= gameServerMediator.SetNextRequestOpLogMetadata;
			service.MessageDispatchFailedDueToMissingSequenceNumbers -= gameServerMediator.RequestMissingOpLogs;
			gameServerMediator.ResponseReceived -= opLogEventProvider.ProcessEventsFromResponse;
		}


		/// <summary>
		/// Runs once when ContextBeingDestroyedSignal fires; each teardown returns early if its
		/// binding is absent.
		/// </summary>
		private void Cleanup()
		{
			TearDownRealTimeMessageServices();
			TearDownTimeRunner();
		}

		/// <summary>
		/// Cleans up and removes the TimerRunner component added in mapBindings.
		/// </summary>
		private void TearDownTimeRunner()
		{
			// Returns when ITimerRunner was never bound.
			var binding = injectionBinder.GetBinding<ITimerRunner>();
			if (binding == null)
			{
				return;
			}

			var timeRunner = injectionBinder.GetInstance<ITimerRunner>();
			
			// Cleanup is called on the runner before its component is destroyed.
			if (timeRunner != null)
			{
				timeRunner.Cleanup();
			}

			// Only a runner that is a MonoBehaviour is destroyed; the ITimerRunner binding itself
			// is left in place.
			var monoTimer = timeRunner as MonoBehaviour;
			if (monoTimer != null)
			{
				// Unity's Destroy removes just this component from the helper GameObject and
				// leaves the GameObject itself.
				UnityEngine.Object.Destroy(monoTimer);
			}
		}
	}
}
