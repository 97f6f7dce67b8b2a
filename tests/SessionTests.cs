using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using BoardKings.Appsflyer;
using BoardKings.Appsflyer.Signals;
using BoardKings.Board;
using BoardKings.Economy;
using BoardKings.External.Facebook.Signals;
using BoardKings.Game;
using BoardKings.Game.Communication;
using BoardKings.Game.DisplayManager;
using BoardKings.Game.Signals;
using BoardKings.Game.StartupSequence.Context;
using BoardKings.Game.StartupSequence.Signals;
using BoardKings.GUI.FacebookRewardsComponent;
using BoardKings.GUI.Popup;
using BoardKings.GUI.Popup.Signals;
using BoardKings.GUI.TutorialPanel;
using BoardKings.LoginSettings;
using BoardKings.Navigation;
using BoardKings.Player;
using BoardKings.Preloader.UI;
using BoardKings.RemoteEventService.OpLogs;
using BoardKings.Tutorial.Server;
using BoardKings.Tutorial.Signals;
using BoardKings.Utils;
using UnityEngine;
using MideRel.PushNotifications.Concrete;
using MideRel.PushNotifications.Interfaces;
using MideRel.ServerComms.Interfaces;
using strange.extensions.context.impl;
using Xunit;

namespace Game.Tests
{
	public class SessionTests : IDisposable
	{
		// The next session type of a logout is kept statically across scene loads: a later boot must not inherit it.
		public void Dispose() => BKLogoutContext.SetNextSessionType(null);

		// Job 5: with the tutorial on, the tutorial's mock server answers a new player's login (its 16-tile board) and
		// StartTutorialSignal's sequence runs to its first step, StartTutorialCommand, which borrows the tutorial panel's view.
		[Fact]
		public void TheTutorialsLoginIsAnsweredAndItsFirstStepBorrowsTheTutorialPanel()
		{
			var errors = new List<string>();
			var game = GameHarness.Boot(setup: () =>
			{
				EngineHost.AddResource("Configuration/TutorialConfiguration", new TextAsset("{ \"SkipTutorial\": false }"));
				Application.logMessageReceived += (m, s, t) => { if (t == LogType.Error) errors.Add(m); };
			}, until: typeof(StartTutorialSignal));

			Assert.IsType<TutorialGameServerCommunicator>(game.Get<IServerCommunicator>());
			Assert.Equal(16, game.Get<IBoardModel>().PathTileCount);
			// The tutorial panel's view is not in a scene here, so StartTutorialCommand's borrow of it fails; a failed
			// borrow leaves the view unborrowed, and the unregistered view still throws.
			Assert.Contains(errors, e => e.Contains(nameof(ITutorialDisplayer)) && e.Contains("StartTutorialCommand"));
			Assert.Throws<KeyNotFoundException>(() => game.Get<IDisplayManager>().BorrowDisplayer<ITutorialDisplayer>(new SystemTests.Borrower()));
		}

		// Job 6: an instant re-login runs login and post-login again and applies the server's player over the local state.
		[Fact]
		public void InstantReloginReappliesTheServersPlayer()
		{
			var game = GameHarness.Boot();
			var resources = game.Get<IResourcesModel>();
			resources.SetPlayerResources(new BKResource { Keys = 1, Energy = 1 });
			var completed = false;
			game.Get<InstantLoginCompletedSignal>().AddOnce(() => completed = true);

			game.Get<StartInstantLoginSignal>().Dispatch(false);

			Assert.True(game.RunUntil(() => completed));
			Assert.Equal(200, resources.Keys);
			Assert.Equal(50, resources.Energy);
			var login = game.Get<LoginContext>();
			Assert.True(login.PreTutorialLoginOccured);
			Assert.False(login.JustFinishedTutorial);
			Assert.True(login.LoginSequenceFinished);
		}

		// Job 7: a reconnect after login goes back to the preloader, which logs in again with the same session type unasked.
		[Fact]
		public void ReconnectRelaunchesWithTheSameSessionType()
		{
			var game = GameHarness.Boot();

			game.Get<ReconnectSignal>().Dispatch();

			var next = Relaunch(game, game.Context, null, out var asked);
			Assert.NotNull(next);
			Assert.False(asked);
			Assert.Equal(BKSessionType.Device, BKLogoutContext.AutoUseSessionType);
			Assert.Equal("default tester", Get<IPlayerModel>(next).PublicPlayerId);
			Assert.Equal(BKSessionType.Device, Get<BKLoadingContext>(next).SessionType);
		}

		// Job 7: a reconnect before the login sequence has finished makes the preloader ask for the session type.
		[Fact]
		public void ReconnectBeforeLoginFinishedAsksForTheSessionType()
		{
			var game = GameHarness.Boot();
			game.Get<LoginContext>().LoginSequenceFinished = false;

			game.Get<ReconnectSignal>().Dispatch();

			var next = Relaunch(game, game.Context, BKSessionType.Device, out var asked);
			Assert.True(asked);
			Assert.NotNull(next);
			Assert.Equal("default tester", Get<IPlayerModel>(next).PublicPlayerId);
		}

		// Job 8: logging out from the settings panel (and out of Facebook) returns to the preloader's session choice.
		[Fact]
		public void LogoutReturnsToTheSessionChoice()
		{
			var game = GameHarness.Boot();

			game.Get<LogoutToPreloaderSignal>().Dispatch(new LogoutToPreloaderData { SessionType = BKSessionType.ManualLoginSelection, LogOutFacebook = true });

			var next = Relaunch(game, game.Context, BKSessionType.Device, out var asked);
			Assert.True(asked);
			Assert.NotNull(next);
			Assert.Equal("default tester", Get<IPlayerModel>(next).PublicPlayerId);
		}

		// Job 9: connecting to Facebook relaunches as a Facebook session; a Facebook user with no account can't connect,
		// and the popup's guest choice relaunches as the device player.
		[Fact]
		public void ConnectToFacebookWithoutAnAccountShowsCantConnect()
		{
			var game = GameHarness.Boot();

			game.Get<ConnectToFacebookSignal>().Dispatch();

			var popups = new List<PopupType>();
			MVCSContext next = null;
			game.RunUntil(() =>
			{
				var context = Start.Program.GameContext();
				if (next == null && context != null && context != game.Context)
					Get<ShowPopupSignal>(next = context).AddListener(data => popups.Add(data.PopupType));
				return popups.Count > 0;
			}, 20000);
			Assert.NotNull(next);
			Assert.Equal(BKSessionType.Facebook, Get<BKLoadingContext>(next).SessionType);
			Assert.Equal(new[] { PopupType.CantConnectFacebook }, popups);

			Get<LogoutToPreloaderSignal>(next).Dispatch(new LogoutToPreloaderData { SessionType = BKSessionType.Device });
			var guest = Relaunch(game, next, null, out _);
			Assert.NotNull(guest);
			Assert.Equal(BKSessionType.Device, Get<BKLoadingContext>(guest).SessionType);
			Assert.Equal("default tester", Get<IPlayerModel>(guest).PublicPlayerId);
		}

		// Job 9: the Facebook connect popup (as navigation opens it) shows its rewards view with the login settings' Facebook
		// bonuses, and its connect button asks to connect.
		[Fact]
		public void FacebookConnectPopupsButtonConnects()
		{
			var game = GameHarness.Boot();
			var connects = 0;
			game.Get<ConnectToFacebookSignal>().AddListener(() => connects++);

			game.Get<INavigationService>().Navigate(NavigationActionType.FacebookConnect, NavigationSourceType.NavigationButton);
			game.RunFrames(1);

			// The view that the popup's dialog copied from its rewards prefab, as the player sees it.
			var view = (FacebookRewardsComponentView)typeof(FacebookRewardsDialog).GetField("_prefab", BindingFlags.NonPublic | BindingFlags.Instance)
				.GetValue(UnityEngine.Object.FindObjectOfType<FacebookRewardsDialog>());
			var bonus = game.Get<ILoginSettingsModel>().GetFacebookConnectBonuses();
			Assert.Equal(new[] { "+" + bonus.Keys.GetShortFormatCash(), "+" + bonus.PremiumCurrency, "+" + bonus.Energy },
				view.GetComponentsInChildren<UnityEngine.UI.Text>().Select(text => text.text));
			view.GetComponentInChildren<UnityEngine.UI.Button>().OnPointerClick(null);
			Assert.Equal(1, connects);
		}

		// Job 10: the connection time-out popup's button closes it and asks the server for a full update (GetFullUpdate).
		[Fact]
		public void ConnectionTimeOutButtonClosesAndRequestsAFullUpdate()
		{
			var game = GameHarness.Boot();
			var server = game.Get<IGameServerMediatorService>();
			Assert.True(game.RunUntil(() => !server.HasRequestsInQueue, 600));
			var sent = new List<string>();
			game.Get<IServerCommunicator>().OnSendRequest += e => sent.Add(e.Url);
			game.Get<ShowPopupSignal>().Dispatch(new ShowPopupData(PopupType.ConnectionTimeOut, null, PopupPriorityType.Critical));
			game.RunFrames(1);

			UnityEngine.Object.FindObjectOfType<PopupConnectionTimeOutView>().GetComponentInChildren<UnityEngine.UI.Button>().OnPointerClick(null);

			Assert.Null(UnityEngine.Object.FindObjectOfType<PopupConnectionTimeOutView>());
			Assert.True(game.RunUntil(() => !server.HasRequestsInQueue, 600));
			Assert.Contains("/GetFullUpdate/", sent.Single());
		}

		// Job 11: a full state from the server replaces resources and position; a position is dropped while the player moves.
		[Fact]
		public void FullStateUpdateAppliesResourcesAndPosition()
		{
			var game = GameHarness.Boot();
			var resources = game.Get<IResourcesModel>();
			var player = game.Get<IPlayerModel>();
			var signal = game.Get<FullStateUpdateSignal>();

			signal.Dispatch(new FullStateServerResponse { FullPlayerResources = new BKResource { Keys = 7, Energy = 3 }, NewPlayerPosition = 5 });

			Assert.Equal(7, resources.Keys);
			Assert.Equal(3, resources.Energy);
			Assert.Equal(5, player.CurrentOnBoardIndex);

			player.ToggleIsInTransition(true);
			signal.Dispatch(new FullStateServerResponse { NewPlayerPosition = 9 });
			Assert.Equal(5, player.CurrentOnBoardIndex);
		}

		// Job 13: the engine's pause marks the player offline and, only when energy is low, schedules the local notifications.
		[Fact]
		public void PauseMarksOfflineAndSchedulesNotificationsWhenEnergyIsLow()
		{
			var game = GameHarness.Boot();
			var notifications = (AndroidPushNotificationsService)game.Get<IPushNotificationsService>();
			var responses = CountResponses(game);

			EngineHost.SendApplicationPause(true);
			game.RunFrames(60);
			Assert.Equal(1, responses());
			Assert.Empty(notifications.ScheduledNotifications);

			game.Get<IResourcesModel>().SetPlayerResources(new BKResource { Keys = 200, Energy = 5 });
			EngineHost.SendApplicationPause(true);
			game.RunFrames(60);
			Assert.Equal(2, responses());
			Assert.Equal(2, notifications.ScheduledNotifications.Count);
			Assert.Equal("Dice count full. Start rolling!", notifications.ScheduledNotifications[0].Message);
		}

		// Job 13: losing focus with no resources claimed still marks the player offline; so does quitting.
		[Fact]
		public void FocusLossWithoutClaimsAndQuitMarkOffline()
		{
			var game = GameHarness.Boot();
			var responses = CountResponses(game);
			var sent = new List<string>();
			game.Get<IServerCommunicator>().OnSendRequest += e => sent.Add(e.Url);

			EngineHost.SendApplicationFocus(false);
			game.RunFrames(60);
			Assert.Equal(1, responses());
			Assert.Contains("/MarkPlayerOffline/", sent.Single());

			EngineHost.SendApplicationQuit();
			game.RunFrames(60);
			Assert.Equal(2, responses());
		}

		// Job 14: the device's push token is registered with the server (the plugin gives no token at startup).
		[Fact]
		public void PushTokenRegistrationIsAnswered()
		{
			var game = GameHarness.Boot();
			BaseServerResponse answer = null;

			game.Get<IGameServerMediatorService>().RegisterPushToken("device-token").Then(response => answer = response);

			Assert.True(game.RunUntil(() => answer != null, 600));
			Assert.Equal(ServerResponseStatusType.OK, answer.Result);
		}

		// Job 15: the install's conversion data goes to the server and its processed answer fills the AppsFlyer model.
		[Fact]
		public void AttributionDataFillsTheAppsFlyerModel()
		{
			var game = GameHarness.Boot();
			var model = game.Get<IAppsFlyerModel>();
			Assert.False(model.IsAppsFlyerDataSet);

			game.Get<AppsflyerProcessConversionDataSignal>().Dispatch();

			Assert.True(game.RunUntil(() => model.IsAppsFlyerDataSet, 600));
			Assert.Equal("MOCK_APPSFLYER_ID", model.GetAppsFlyerData().AppsFlyerId);
			Assert.True(model.GetAppsFlyerData().IsOrganic);
		}

		// Job 16: a gap in the live events asks the server for the missing op logs; its answer is fed to the op-log provider.
		[Fact]
		public void MissingOpLogsAnswerReachesTheOpLogProvider()
		{
			var game = GameHarness.Boot();
			var bulks = 0;
			game.Get<IOpLogEventProvider>().MessageBulkFinishedProcessing += _ => bulks++;

			game.Get<IGameServerMediatorService>().RequestMissingOpLogs();

			Assert.True(game.RunUntil(() => bulks > 0, 600));
		}

		static T Get<T>(MVCSContext context) => context.injectionBinder.GetInstance<T>();

		// Counts the server's answers from now on, once the requests that the startup left in flight are answered.
		static Func<int> CountResponses(GameHarness game)
		{
			var server = game.Get<IGameServerMediatorService>();
			game.RunUntil(() => !server.HasRequestsInQueue, 600);
			var count = 0;
			server.ResponseReceived += _ => count++;
			return () => count;
		}

		// Runs the relaunch after a logout to the preloader (answering its session question, if it asks) until the new game has started.
		static MVCSContext Relaunch(GameHarness game, MVCSContext previous, BKSessionType? answer, out bool asked)
		{
			MVCSContext next = null;
			var started = false;
			var wasAsked = false;
			game.RunUntil(() =>
			{
				var view = UnityEngine.Object.FindObjectOfType<PreloaderUIView>();
				wasAsked |= view != null && answer.HasValue && Start.Program.AnswerSessionQuestion(view, answer.Value);
				var context = Start.Program.GameContext();
				if (next == null && context != null && context != previous)
					Get<StartupSequenceCompleteSignal>(next = context).AddOnce(() => started = true);
				return started;
			}, 20000);
			asked = wasAsked;
			return started ? next : null;
		}
	}
}
