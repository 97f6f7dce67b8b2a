using System;
using System.Linq;
using System.Reflection;
using BestHTTP.SocketIO;
using BK.FriendConnector;
using BoardKings.Admin;
using BoardKings.Analytics;
using BoardKings.Analytics.Events;
using BoardKings.Analytics.Signals;
using BoardKings.Appsflyer.Commands;
using BoardKings.Audio.Music;
using BoardKings.Automation;
using BoardKings.Back;
using BoardKings.Board;
using BoardKings.Building;
using BoardKings.Dice.Communication;
using BoardKings.Dice.Signals;
using BoardKings.Economy;
using BoardKings.External.Facebook;
using BoardKings.Game;
using BoardKings.Gatcha;
using BoardKings.Gatcha.Communication;
using BoardKings.Game.Communication;
using BoardKings.Game.DisplayManager;
using BoardKings.Game.FeatureFlags;
using BoardKings.Game.ServerMock.Server;
using BoardKings.Game.Session;
using BoardKings.Game.Signals;
using BoardKings.Game.StartupSequence.Commands;
using BoardKings.GameSettings;
using BoardKings.GameSettings.Signals;
using BoardKings.GUI.AdminPanel;
using BoardKings.GUI.AdminPanel.Communication.ServerObjects;
using BoardKings.GUI.AdminPanel.Signals;
using BoardKings.GUI.Popup;
using BoardKings.GUI.Popup.PartyMode;
using BoardKings.GUI.Popup.Signals;
using BoardKings.GUI.Shop.Communication.Signals;
using BoardKings.Inventory;
using BoardKings.Landmarks;
using BoardKings.LoginSettings;
using BoardKings.Music;
using BoardKings.Music.Signals;
using BoardKings.Navigation;
using BoardKings.Player.Signals;
using BoardKings.Promotion;
using BoardKings.Shop;
using BoardKings.Themes;
using BoardKings.Themes.Signals;
using BoardKings.Utils.StrangeIoc.ApplicationLifecycle.Signals;
using BoardKings.VideoReward;
using JaldeLia.TestingAutomation.Queries;
using LitJson;
using MideRel.Facebook.DataTypes.SdkCallResults;
using MideRel.SaveManger;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
	public class SystemTests
	{
		// Job 65: a changed visitor notifications setting goes to the server (updatesettings) and the server flag follows.
		[Fact]
		public void SettingsSendTheVisitorNotificationsSettingToTheServer()
		{
			var game = GameHarness.Boot();
			var settings = game.Get<IGameSettingsModel>();
			var pushBefore = MockPlayer().PlayerMetaData.IsPushEnabled;
			settings.VisitorNotificationsEnabled = !pushBefore;
			settings.ServerVisitorNotificationsEnabled = !pushBefore;
			game.Get<UpdateServerSettingsSignal>().Dispatch();
			game.RunFrames(20);
			Assert.Equal(pushBefore, MockPlayer().PlayerMetaData.IsPushEnabled);
			settings.VisitorNotificationsEnabled = false;
			settings.ServerVisitorNotificationsEnabled = true;

			game.Get<UpdateServerSettingsSignal>().Dispatch();

			Assert.True(game.RunUntil(() => !settings.ServerVisitorNotificationsEnabled, 2000));
			Assert.False(MockPlayer().PlayerMetaData.IsPushEnabled);
		}

		// Job 65: sound settings are saved on the device and applied to the music channel; muting keeps the volume.
		[Fact]
		public void SoundSettingsAreSavedAndAppliedToTheMusicChannel()
		{
			var game = GameHarness.Boot();
			var channel = game.Get<IMusicManager>().Channel;

			game.Get<IGameSettingsModel>().SaveAndApply(new GameSettingsData { MusicVolume = 0.6f, IsMusicMuted = true });

			Assert.Equal(0.6f, channel.RelativeVolume);
			Assert.True(channel.IsMuted);
			var next = GameHarness.Boot(persistentDataPath: game.PersistentDataPath);
			Assert.Equal(0.6f, next.Get<IGameSettingsModel>().ActiveSettings.MusicVolume);
			Assert.True(next.Get<IMusicManager>().Channel.IsMuted);
		}

		// Job 66: the popup manager opens the first popup asked for, queues the next and ignores one already queued (which
		// keeps its caller's close context); each close shows the next.
		[Fact]
		public void PopupsOpenOneAtATimeInTheOrderAsked()
		{
			var game = GameHarness.Boot();
			var manager = game.Get<IDisplayManager>().BorrowDisplayer<IPopupManagerDisplayer>(new Borrower());
			var queue = UnityEngine.Object.FindObjectOfType<PopupManagerView>();
			var emptied = 0;
			queue.PopupQueueEmptiedSignal.AddListener(() => emptied++);
			var show = game.Get<ShowPopupSignal>();
			var credits = new ClosePopupContext();
			var closed = false;
			credits.ClosedPromise.Then(() => closed = true);

			show.Dispatch(new ShowPopupData(PopupType.Exit));
			show.Dispatch(new ShowPopupData(PopupType.Credits, credits));
			show.Dispatch(new ShowPopupData(PopupType.Exit));
			show.Dispatch(new ShowPopupData(PopupType.Credits, new ClosePopupContext()));
			game.RunFrames(1);

			Assert.IsType<PopupManagerMediator>(manager);
			Assert.Equal(2, queue.QueueCount);
			Assert.NotNull(UnityEngine.Object.FindObjectOfType<PopupExitMediator>());
			Assert.Null(UnityEngine.Object.FindObjectOfType<PopupCreditsView>());
			UnityEngine.Object.FindObjectOfType<PopupExitView>().Close();
			game.RunFrames(1);
			Assert.NotNull(UnityEngine.Object.FindObjectOfType<PopupCreditsMediator>());
			UnityEngine.Object.FindObjectOfType<PopupCreditsView>().Close();
			Assert.True(closed);
			Assert.Equal(0, queue.QueueCount);
			Assert.Equal(1, emptied);
		}

		// Job 66: a popup announced as loading that is then not shown (its type disabled) doesn't keep the queue busy.
		[Fact]
		public void AnAnnouncedPopupThatIsNotShownLetsTheQueueEmpty()
		{
			var game = GameHarness.Boot();
			var manager = game.Get<IDisplayManager>().BorrowDisplayer<IPopupManagerDisplayer>(new Borrower());
			manager.DisablePopup(PopupType.Promotion);

			game.Get<LoadingPopupSignal>().Dispatch(PopupType.Promotion);
			game.Get<ShowPopupSignal>().Dispatch(new ShowPopupData(PopupType.Promotion));

			var emptied = false;
			manager.PopupQueueEmptied.Then(() => emptied = true);
			Assert.True(emptied);
		}

		// Job 66: each popup the code shows opens from its prefab with the context its caller gives (out of rolls, as the roll
		// popups are), with its mediator and no exception; each close shows the next, and the queue empties.
		[Fact]
		public void EveryPopupOpensWithItsCallersContextInTurn()
		{
			var game = GameHarness.Boot();
			game.Get<IResourcesModel>().SetEnergy(0);
			var friends = game.Get<IFriendsManagementService>();
			Assert.True(game.RunUntil(() => friends.IsInitialized));
			var problems = new System.Collections.Generic.List<string>();
			Application.logMessageReceived += (m, _, t) => { if (t == LogType.Exception || m.Contains("popup template")) problems.Add(m); };
			var image = new Uri(System.IO.Path.Combine(game.PersistentDataPath, "promotion.png")).AbsoluteUri;
			System.IO.File.WriteAllBytes(new Uri(image).LocalPath, new byte[] { 1 });
			var promotions = game.Get<IPromotionManager>();
			promotions.InitializeStandalonePopup(new PromotionPopupData { PromoPopupID = "promotion", BackgroundUrl = image, CenterCoordinates = new Coordinates(),
				Buttons = new[] { new PromotionButton { ButtonImageURL = image, PopupAction = NavigationActionType.Redirect, ButtonCoordinates = new Coordinates() } } });
			promotions.ShowPromotion("promotion", PromotionTriggerByType.Intro);
			Assert.True(game.RunUntil(() => UnityEngine.Object.FindObjectOfType<PopupPromotionView>() != null, 2000));
			var popups = new (PopupType Type, object Context)[]
			{
				(PopupType.FacebookConnect, new ClosePopupContext()), (PopupType.CantConnectFacebook, null),
				(PopupType.FacebookConnectSuccess, new BKResource { Cash = 1000, PremiumCurrency = 5, Energy = 20 }),
				(PopupType.BreakingChanges, null), (PopupType.OutOfRolls, new OutOfRollsPopupContext(game.Get<IShopModel>().OneClickBuyRollsOffer)),
				(PopupType.OutOfCoinsStore, null), (PopupType.OutOfCoins, PurchaseTriggerType.Board), (PopupType.NoConnection, null),
				(PopupType.ConnectionTimeOut, null), (PopupType.OutOfGems, PurchaseTriggerType.LandmarkBar), (PopupType.SomethingWrong, 7),
				(PopupType.GatchaComingSoon, new ClosePopupContext()), (PopupType.Welcome, null), (PopupType.Credits, null),
				(PopupType.InviteABuddy, new ClosePopupContext()), (PopupType.PermissionNeeded, null), (PopupType.EnterName, new ClosePopupContext()),
				(PopupType.VideoCapReached, null), (PopupType.TwitterShare, null), (PopupType.RateUsSorry, new RateUsData()),
				(PopupType.RateUsStars, new RateUsData()), (PopupType.RateUsThanks, new RateUsData()), (PopupType.SearchInGameFriends, null),
				(PopupType.FriendshipInvitation, friends.Invites[0].Player), (PopupType.PlaceLandmark, new ConfirmPopupContext()),
				(PopupType.RevertLandmark, new ConfirmPurchasePopupContext()), (PopupType.BuyOverCap, new ConfirmPurchasePopupContext()),
				(PopupType.CantPlaceLandmark, CantPlaceLandmarkReasonType.LandmarkCapacityReached), (PopupType.Exit, null),
				(PopupType.DeleteFriend, friends.Friends[0]), (PopupType.Confirm, new ConfirmPurchasePopupContext { ConfirmPopupGemPrice = 10 }),
				(PopupType.LandmarksComingSoon, new ClosePopupContext()), (PopupType.LandmarksCapUpdate, new ClosePopupContext()),
				(PopupType.LandmarksUnlocked, new ClosePopupContext()), (PopupType.LandmarksHelp, null), (PopupType.LevelUp, new ClosePopupContext()),
				(PopupType.OneClickBuyRolls, new OutOfRollsPopupContext(game.Get<IShopModel>().OneClickBuyRollsOffer)), (PopupType.ChargeHelp, null),
				(PopupType.AfterPurchaseParty, new PartyPopupContext(45)), (PopupType.FullWallet, PurchaseTriggerType.QuestMenu),
				(PopupType.OutOfResources, PurchaseTriggerType.Board), (PopupType.OutOfResourcesSale, PurchaseTriggerType.Board),
				(PopupType.PlayerDispute, 42), (PopupType.PlayerServerTimeout, -1),
			};
			foreach (var popup in popups)
				game.Get<ShowPopupSignal>().Dispatch(new ShowPopupData(popup.Type, popup.Context, PopupPriorityType.Critical));
			var queue = UnityEngine.Object.FindObjectOfType<PopupManagerView>();
			var opened = new System.Collections.Generic.List<string>();

			while (queue.QueueCount > 0 && opened.Count <= popups.Length)
			{
				game.RunFrames(1);
				var shown = UnityEngine.Object.FindObjectsOfType<PopupView>().Single();
				Assert.True(shown.GetComponent<strange.extensions.mediation.impl.Mediator>() != null, shown.name);
				opened.Add(shown.name);
				shown.Close();
			}

			Assert.Equal(popups.Select(p => $"Popup_{p.Type}(Clone)").Prepend("Popup_Promotion(Clone)"), opened);
			Assert.Empty(problems);
		}

		// Job 66: named elements reach their handlers: out of gems opens the shop and closes, the video cap's play button
		// closes it and starts a video, a disputed response's popup shows its error code and retries by reconnecting, and a
		// named confirm popup reports its confirm as confirmed and its cancel as not.
		[Fact]
		public void PopupElementsReachTheirHandlersByName()
		{
			var game = GameHarness.Boot();
			var analytics = DispatchProxy.Create<IBKAnalyticsManager, SocialTests.AnalyticsRecorder>();
			((SocialTests.AnalyticsRecorder)(object)analytics).Real = game.Get<IBKAnalyticsManager>();
			game.Context.injectionBinder.Unbind<IBKAnalyticsManager>();
			game.Context.injectionBinder.Bind<IBKAnalyticsManager>().ToValue(analytics);
			var shop = new System.Collections.Generic.List<PurchaseTriggerType>();
			game.Get<OpenShopSignal>().AddListener(p => shop.Add(p.PurchaseTriggerType));
			var videos = new System.Collections.Generic.List<RewardVideoSequenceTriggerType>();
			game.Get<StartRewardVideoCardSequenceSignal>().AddListener(videos.Add);
			var reconnects = 0;
			game.Get<ReconnectSignal>().AddListener(() => reconnects++);
			var show = game.Get<ShowPopupSignal>();
			PopupView Shown() => UnityEngine.Object.FindObjectsOfType<PopupView>().SingleOrDefault();

			show.Dispatch(new ShowPopupData(PopupType.OutOfGems, PurchaseTriggerType.LandmarkBar, PopupPriorityType.Critical));
			game.RunFrames(1);
			Shown().GetElement("goToStoreButton").OnPointerClick(null);
			Assert.Equal(new[] { PurchaseTriggerType.LandmarkBar }, shop);
			Assert.Null(Shown());

			show.Dispatch(new ShowPopupData(PopupType.VideoCapReached, null, PopupPriorityType.Critical));
			game.RunFrames(1);
			Shown().GetElement("PlayVideoButton").OnPointerClick(null);
			Assert.Equal(new[] { RewardVideoSequenceTriggerType.OutOfVideo }, videos);
			Assert.Null(Shown());

			show.Dispatch(new ShowPopupData(PopupType.PlayerDispute, 42, PopupPriorityType.Critical));
			game.RunFrames(1);
			Assert.IsType<PopupSomethingWrongView>(Shown());
			Assert.Equal("Error code: 42", Shown().GetElement("errorCodeText").GetText());
			Shown().GetElement("retryButton").OnPointerClick(null);
			Assert.Equal(1, reconnects);

			foreach (var button in new[] { "ConfirmButtonGem", "CancelButton" })
			{
				show.Dispatch(new ShowPopupData(PopupType.Confirm, new ConfirmPurchasePopupContext { ConfirmPopupAnalyticsName = "Confirm" }, PopupPriorityType.Critical));
				game.RunFrames(1);
				Shown().GetElement(button).OnPointerClick(null);
			}
			Assert.Equal(new[] { true, false }, ((SocialTests.AnalyticsRecorder)(object)analytics).Sent.OfType<BKAnalyticsEventConfirm>().Select(e => e.Confirmed));
		}

		// Job 66: a help popup pages back and forth by its buttons, and next stops at the last page; a popup asked for
		// meanwhile opens once it closes.
		[Fact]
		public void HelpPopupPagesThenTheNextPopupOpens()
		{
			var game = GameHarness.Boot();
			game.Get<ShowPopupSignal>().Dispatch(new ShowPopupData(PopupType.LandmarksHelp, null, PopupPriorityType.Regular));
			game.Get<ShowPopupSignal>().Dispatch(new ShowPopupData(PopupType.Exit, null, PopupPriorityType.Critical));
			game.RunFrames(1);
			var help = UnityEngine.Object.FindObjectOfType<PopupLandmarksHelpView>();
			var pages = (Animator[])typeof(BasePopupHelpView).GetField("_pages", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(help);
			Button Child(string name) => help.GetComponentsInChildren<Button>(true).Single(b => b.name == name);
			Assert.Equal(4, pages.Length);
			Assert.Equal(new[] { true, false, false, false }, pages.Select(p => p.gameObject.activeSelf));
			Assert.False(Child("_prevButton").interactable);

			Child("_nextButton").OnPointerClick(null);
			Assert.True(pages[1].gameObject.activeSelf);
			Assert.True(Child("_prevButton").interactable);
			Child("_prevButton").OnPointerClick(null);
			Assert.False(Child("_prevButton").interactable);
			for (var i = 0; i < 4; i++) Child("_nextButton").OnPointerClick(null);

			Assert.True(pages[3].gameObject.activeSelf);
			Assert.False(Child("_nextButton").interactable);
			Assert.True(Child("_prevButton").interactable);
			Assert.Null(UnityEngine.Object.FindObjectOfType<PopupExitView>());
			help.Close();
			game.RunFrames(1);
			Assert.NotNull(UnityEngine.Object.FindObjectOfType<PopupExitMediator>());
		}

		// Job 67: back runs the newest registered action once; with none left, the exit popup shows once loading completed (the
		// popup manager makes the back manager at boot, so it heard the boot complete the loading); its continue button closes it,
		// its quit button asks the application to quit.
		[Fact]
		public void BackRunsTheNewestActionThenAsksToQuitOnceLoaded()
		{
			var game = GameHarness.Boot();
			var back = game.Get<IBackManager>();
			var shown = new System.Collections.Generic.List<PopupType>();
			game.Get<ShowPopupSignal>().AddListener(data => shown.Add(data.PopupType));
			var calls = "";
			back.RegisterBack("panel", () => calls += "panel");
			back.RegisterBack("popup", () => calls += "popup");
			var closed = new GameObject("closed panel").AddComponent<BackPanelTestKey>();
			closed.gameObject.SetActive(false);
			back.RegisterBack(closed, () => calls += "closed");
			var signal = game.Get<ApplicationBackSignal>();

			signal.Dispatch();
			signal.Dispatch();
			Assert.Equal("popuppanel", calls);
			Assert.Empty(shown);

			game.Get<IBKLoadingService>().ReportProgress<CheckStartTutorialCommand>(1f);
			signal.Dispatch();
			Assert.Equal(new[] { PopupType.Exit }, shown);
			Button Exit(string name) { game.RunFrames(1); return UnityEngine.Object.FindObjectOfType<PopupExitView>().GetComponentsInChildren<Button>().Single(b => b.name == name); }
			Exit("continueButton").OnPointerClick(null);
			Assert.Null(UnityEngine.Object.FindObjectOfType<PopupExitView>());
			signal.Dispatch();
			Exit("quitButton").OnPointerClick(null);
			Assert.True(EngineHost.QuitRequested);
		}

		// Job 67: a panel destroyed without unregistering is dropped; back runs the older action instead.
		[Fact]
		public void BackDropsTheActionOfADestroyedPanel()
		{
			var game = GameHarness.Boot();
			var back = game.Get<IBackManager>();
			var calls = "";
			back.RegisterBack("panel", () => calls += "panel");
			var gone = new GameObject("destroyed panel").AddComponent<BackPanelTestKey>();
			back.RegisterBack(gone, () => calls += "destroyed");
			UnityEngine.Object.Destroy(gone.gameObject);
			game.RunFrames(1);

			game.Get<ApplicationBackSignal>().Dispatch();
			Assert.Equal("panel", calls);
		}

		// Job 68: the start plays the own board's music; a change fades to the new track, None stops it.
		[Fact]
		public void MusicFollowsTheCurrentContext()
		{
			var game = GameHarness.Boot();
			var music = game.Get<IMusicManager>();
			Assert.True(music.IsPlaying);
			Assert.Equal("BoardMusic", PlayingMusic());

			game.Get<ChangeMusicSignal>().Dispatch(MusicType.TownHall, 0.5f);
			Assert.True(game.RunUntil(() => PlayingMusic() == "GatchaMachineMusic", 500));

			game.Get<ChangeMusicSignal>().Dispatch(MusicType.None, 0f);
			Assert.False(music.IsPlaying);
		}

		// Job 68: None given while a faded change still waits for its fade stops the music for good; the waiting track never starts.
		[Fact]
		public void StoppingTheMusicCancelsAWaitingFadedChange()
		{
			var game = GameHarness.Boot();
			var music = game.Get<IMusicManager>();

			game.Get<ChangeMusicSignal>().Dispatch(MusicType.TownHall, 0.5f);
			game.Get<ChangeMusicSignal>().Dispatch(MusicType.None, 0f);
			game.RunFrames(60);
			Assert.False(music.IsPlaying);
			Assert.Null(PlayingMusic());
		}

		// Job 69: analytics is off as shipped: the session still counts earned and used resources, nothing is sent.
		[Fact]
		public void AnalyticsOffStillCountsSessionResources()
		{
			var game = GameHarness.Boot();
			var analytics = game.Get<IBKAnalyticsManager>();
			Assert.False(((BKAnalyticsManager)analytics).IsEnabled);
			Assert.True(analytics.IsInSession);

			game.Get<PlayerResourcesModifiedSignal>().Dispatch(new BKResource { Keys = 30, Energy = -2 });
			game.Get<ReportAnalyticsErrorSignal>().Dispatch(new BKAnalyticsEventError("test", 1));
			game.Get<ReportAnalyticsFacebookConnectedSignal>().Dispatch();

			Assert.Equal(30, analytics.SessionStatistics.TotalEarned.Keys);
			Assert.Equal(2, analytics.SessionStatistics.TotalUsed.Energy);
			Assert.Equal(0, analytics.SessionStatistics.TotalUsed.Keys);
		}

		// Job 70: the admin panel's set resources reaches automation/setplayerstate and the models show the new values.
		[Fact]
		public void AdminSetsThePlayersResources()
		{
			var game = GameHarness.Boot();
			var answers = new System.Collections.Generic.List<bool>();
			game.Get<ResponseSetResourcesSignal>().AddListener((ok, error) => answers.Add(ok));
			var resources = game.Get<IResourcesModel>();
			var fields = PlayerResourcesFieldModel.CreatePlayerResources(gems: 77);
			fields.PopulateDefaults(resources.Keys, resources.PremiumCurrency, resources.Energy);

			game.Get<RequestSetResourcesSignal>().Dispatch(fields);

			Assert.True(game.RunUntil(() => answers.Count > 0, 2000));
			Assert.Equal(new[] { true }, answers);
			Assert.Equal(77, resources.PremiumCurrency);
			Assert.Equal(200, resources.Keys);
			var saved = MockPlayer().PlayerData.Resources;
			Assert.Equal((77, 200L, 50), (saved.PremiumCurrency, saved.Keys, saved.Energy));
		}

		// Job 70: fields left blank keep their values on the server; with no field at all nothing is sent.
		[Fact]
		public void AdminSetResourcesKeepsBlankFields()
		{
			var game = GameHarness.Boot();
			var answers = 0;
			game.Get<ResponseSetResourcesSignal>().AddListener((ok, error) => answers += ok ? 1 : 100);
			var signal = game.Get<RequestSetResourcesSignal>();

			signal.Dispatch(PlayerResourcesFieldModel.CreatePlayerResources(rolls: 10));
			Assert.True(game.RunUntil(() => answers == 1, 2000));
			signal.Dispatch(PlayerResourcesFieldModel.CreatePlayerResources());
			Assert.True(game.RunUntil(() => answers == 2, 2000));

			var saved = MockPlayer().PlayerData.Resources;
			Assert.Equal((2000, 200L, 10), (saved.PremiumCurrency, saved.Keys, saved.Energy));
			Assert.Equal(10, game.Get<IResourcesModel>().Energy);
		}

		// Job 71: a forced dice result goes with the next throw only.
		[Fact]
		public void AdminForcesTheNextDiceResult()
		{
			var game = GameHarness.Boot();
			var admin = game.Get<IAdminModel>();
			var throws = new System.Collections.Generic.List<ServerResponseDiceThrow>();
			game.Get<ResponseDiceThrowSignal>().AddListener(throws.Add);
			admin.NextThrowDiceResult = new byte[] { 2, 5 };

			game.Get<IGameServerMediatorService>().RequestThrowDice();

			Assert.True(game.RunUntil(() => throws.Count > 0, 2000));
			Assert.Equal(new byte[] { 2, 5 }, throws[0].DiceResults);
			Assert.Null(admin.NextThrowDiceResult);
		}

		// Job 72: the admin theme switch changes the board theme through setappearance.
		[Fact]
		public void AdminSwitchesTheBoardTheme()
		{
			var game = GameHarness.Boot();
			var board = game.Get<IBoardModel>();
			var done = false;

			game.Get<IInventoryModel>().ChangeAppearence(new ChangeAppearanceData { BoardThemeId = 1 }, ChangeAppearanceSourceType.CheatEngine).Then(() => done = true);

			Assert.True(game.RunUntil(() => done, 2000));
			Assert.Equal(1, MockPlayer().BoardData.Skin);
			// Theme 1's assets are not on the device: the board takes the local fallback theme.
			Assert.False(game.Get<IThemeAssetsProvider>().IsThemeAvailable(1));
			Assert.Equal(0, board.Skin);
		}

		// Job 72: the admin's next avatar goes with the next vending machine box only.
		[Fact]
		public void AdminSetsTheNextAvatar()
		{
			var game = GameHarness.Boot();
			var admin = game.Get<IAdminModel>();
			var server = game.Get<IGameServerMediatorService>();
			ServerResponseGatchaState state = null;
			server.RequestGatchaState().Then(r => state = r);
			Assert.True(game.RunUntil(() => state != null, 2000));
			var box = MockPlayer().CurrentGatchas.First(g => g.BoxType != GatchaBoxType.Utility);
			admin.NextAvatarId = 37;
			ServerResponseBuyGatcha bought = null;

			server.RequestBuyGatcha(box.BuyToken).Then(r => bought = r);

			Assert.True(game.RunUntil(() => bought != null, 2000));
			Assert.Equal(37, bought.Avatar.AvatarId);
			Assert.Null(admin.NextAvatarId);
		}

		// Job 73: the failable steps are the StartSignal sequence; the choice is saved, and with NoAdmin (shipped) the next start ignores it.
		[Fact]
		public void AdminStartupFailureIsSavedAndNoAdminIgnoresIt()
		{
			var game = GameHarness.Boot();
			var admin = game.Get<IAdminModel>();
			Assert.Equal("None", admin.FailableStartupCommands[0]);
			Assert.Equal("Start", admin.FailableStartupCommands[1]);
			var index = admin.FailableStartupCommands.IndexOf("PostLoginAnalytics");

			admin.SetStartupCommandToFail(index);
			admin.SetStartupCommandToFail(admin.FailableStartupCommands.Count);
			Assert.True(admin.ShouldStartaupCommandFail(typeof(PostLoginAnalyticsCommand)));
			Assert.Equal("PostLoginAnalytics", LanviTor.Load("admin.fail_startup", (string)null));

			var next = GameHarness.Boot(persistentDataPath: game.PersistentDataPath);
			Assert.True(next.Get<IFeatureFlagsModel>().NoAdmin);
			Assert.True(next.Get<IAdminModel>().ShouldStartaupCommandFail(typeof(PostLoginAnalyticsCommand)));
			next.Get<IAdminModel>().SetStartupCommandToFail(0);
			Assert.Null(LanviTor.Load("admin.fail_startup", (string)null));
		}

		// Job 73: with the admin on, the chosen step holds the login sequence once and the choice is cleared; with NoAdmin it runs.
		[Fact]
		public void AdminStartupFailureHoldsTheChosenStepOnce()
		{
			var game = GameHarness.Boot();
			var admin = game.Get<IAdminModel>();
			var completed = 0;
			game.Get<InstantLoginCompletedSignal>().AddListener(() => completed++);
			admin.SetStartupCommandToFail(admin.FailableStartupCommands.IndexOf("AppsflyerPostLogin"));

			game.Get<StartInstantLoginSignal>().Dispatch(true);
			Assert.True(game.RunUntil(() => completed == 1, 5000));

			game.Get<IFeatureFlagsModel>().NoAdmin = false;
			game.Get<StartInstantLoginSignal>().Dispatch(true);
			game.RunFrames(500);
			Assert.Equal(1, completed);
			Assert.False(admin.ShouldStartaupCommandFail(typeof(AppsflyerPostLoginCommand)));
			game.Get<StartInstantLoginSignal>().Dispatch(true);
			Assert.True(game.RunUntil(() => completed == 2, 5000));
		}

		// Job 74: the Facebook fail simulation makes the next login fail with the chosen reason.
		[Fact]
		public void FacebookFailSimulationFailsTheLogin()
		{
			var game = GameHarness.Boot();
			EngineHost.AddResource("Configuration/FacebookConfiguration", new TextAsset("{ \"AppId\": \"1\" }"));
			var simulator = game.Get<IFacebookOverrideModel>();
			simulator.SetOverrideFlag(true);
			simulator.SetFacebookSdkCallFailReason(FacebookSdkCallFailReason.LoginResultIsInvalid);
			Exception failure = null;

			game.Get<IBKFacebookService>().Login().Fail(e => failure = e);

			Assert.True(game.RunUntil(() => failure != null, 2000));
			Assert.Equal(FacebookSdkCallFailReason.LoginResultIsInvalid, ((FacebookSdkCallFailException)failure).FacebookSdkCallFailReason);
			simulator.Reset();
			Assert.False(simulator.DoOverride);
		}

		// Job 74: after a simulated failure the login falls back to the saved Facebook token (shipped: no retries first) and clears the simulation.
		[Fact]
		public void FacebookFailSimulationFallsBackToTheSavedToken()
		{
			var game = GameHarness.Boot();
			EngineHost.AddResource("Configuration/FacebookConfiguration", new TextAsset("{ \"AppId\": \"1\" }"));
			var simulator = game.Get<IFacebookOverrideModel>();
			var facebook = game.Get<IBKFacebookService>();
			LanviTor.SaveObject("CachedAccessToken", new FacebookUserCachedData { FacebookId = "7", AccessToken = "token" }, true);
			simulator.SetOverrideFlag(true);
			simulator.SetFacebookSdkCallFailReason(FacebookSdkCallFailReason.ApiCallException);
			var result = "";

			facebook.Login().Then(() => result = "in").Fail(e => result = "failed");

			Assert.True(game.RunUntil(() => result != "", 2000));
			Assert.Equal("in", result);
			Assert.True(facebook.IsLoggedInUsingCachedData);
			Assert.False(simulator.DoOverride);
		}

		// Job 74: the debug console is off as shipped: its canvas is gone and the admin's toggle does nothing.
		[Fact]
		public void DebugConsoleOffAsShippedIgnoresTheToggle()
		{
			var game = GameHarness.Boot();
			var toggled = false;

			game.Get<IDisplayManager>().UseDisplayer<IDebugConsoleDisplayer>(new Borrower(), d => { d.ToggleVisibility(); toggled = true; });

			Assert.True(toggled);
			Assert.Null(UnityEngine.Object.FindObjectOfType<BKGameRoot>().transform.Find("DebugConsoleCanvas"));
		}

		// Job 75: the automation connector is off as shipped (no connector, no socket); turned on, it connects to the
		// configured server and answers the queries the socket delivers from the running game.
		[Fact]
		public void AutomationConnectorAnswersTheServerOnlyWhenTurnedOn()
		{
			SocketManager.Opened = null;
			GameHarness.Boot();
			Assert.Null(UnityEngine.Object.FindObjectOfType<BKTestingAutomationConnector>());
			Assert.Null(SocketManager.Opened);

			var game = GameHarness.Boot(setup: () => EngineHost.AddResource("Configuration/AutomationTestingConfiguration", new TextAsset(
				"{ \"IsEnabled\": true, \"ServerAddress\": \"127.0.0.1\", \"ServerPort\": \"3001\", \"ServerUriTemplate\": \"http://{0}:{1}/\" }")));
			var socket = SocketManager.Opened.Socket;
			QueryResponse Ask(string type, string value)
			{
				socket.Deliver("Query", $"{{ \"QueryId\": \"1\", \"QueryType\": \"{type}\", \"Value\": \"{value}\" }}");
				return JsonMapper.ToObject<QueryResponse>((string)socket.Sent.Last().Args[0]);
			}

			Assert.NotNull(UnityEngine.Object.FindObjectOfType<BKTestingAutomationConnector>());
			Assert.Equal("http://127.0.0.1:3001/", SocketManager.Opened.Uri.ToString());
			var user = Ask(QueryRequest.EXTENDED_QUERY, "BKUserData");
			Assert.True(user.Success, user.Error);
			Assert.Equal(game.Get<ISessionModel>().PlayerKey, user.Results.Single().Data["UserId"]);
			Assert.False(Ask(QueryRequest.EXTENDED_QUERY, "SelectAvatar").Success);
			Assert.Equal("Game/RootCamera", Ask(QueryRequest.OBJECT_NAME_QUERY, "RootCamera").Results.Single().Path);
		}

		static MockServerPlayerData MockPlayer() => MockServerPlayerData.GetPlayerData("default tester");

		static string PlayingMusic() => UnityEngine.Object.FindObjectsOfType<AudioSource>()
			.Where(s => s.name.Contains("Music") && s.clip != null).Select(s => s.clip.name).SingleOrDefault();

		internal sealed class Borrower : IDisplayBorrower { }

		sealed class BackPanelTestKey : MonoBehaviour { }
	}
}
