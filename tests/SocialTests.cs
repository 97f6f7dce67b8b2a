using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using BK.FriendConnector;
using BoardKings.Analytics;
using BoardKings.Analytics.Events;
using BoardKings.Building;
using BoardKings.Challenge;
using BoardKings.Dice.Signals;
using BoardKings.Economy;
using BoardKings.Game.Communication;
using BoardKings.Game.ServerMock.Server;
using BoardKings.Game.Session;
using BoardKings.Game.Signals;
using BoardKings.GUI.Leaderboard;
using BoardKings.GUI.Popup;
using BoardKings.GUI.Popup.OneClickBuy;
using BoardKings.GUI.Popup.Signals;
using BoardKings.GUI.Leaderboard.Communication;
using BoardKings.GUI.Leaderboard.Communication.Signals;
using BoardKings.GUI.News.Signals;
using BoardKings.Inventory;
using BoardKings.LoginSettings;
using BoardKings.News;
using BoardKings.Player;
using BoardKings.PlayerTrial.Data;
using BoardKings.Themes.Signals;
using BoardKings.Tournament;
using BoardKings.Tournament.Data;
using BoardKings.Tutorial;
using BoardKings.Twitter;
using BoardKings.Twitter.Popup;
using BoardKings.Twitter.Signals;
using BoardKings.Utils;
using DataObjects.Player.Data.News;
using MideRel.Configuration.Interfaces;
using RSG;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class SocialTests
	{
		// Job 53: a new dice and avatar from the inventory go to the server, and its answer is applied to the models.
		[Fact]
		public void ChangingAppearanceAppliesTheServersAnswer()
		{
			var game = GameHarness.Boot();
			var inventory = game.Get<IInventoryModel>();

			Await(game, inventory.ChangeAppearence(new ChangeAppearanceData { AvatarId = 4, DiceId = 10 }));

			Assert.Equal(10, inventory.SelectedDiceId);
			Assert.Equal(4, inventory.SelectedAvatarId);
			Assert.Equal(4, game.Get<IPlayerModel>().AvatarId);
			Assert.Equal(10, Saved(game).PlayerMetaData.CurrentDice);
			Assert.Equal(4, Saved(game).PlayerData.Avatar);
		}

		// Job 53: choosing a theme the player doesn't own buys it at its price; choosing it again costs nothing.
		[Fact]
		public void ChoosingAnUnownedThemeBuysItOnce()
		{
			var game = GameHarness.Boot();
			var inventory = game.Get<IInventoryModel>();

			Await(game, inventory.ChangeAppearence(new ChangeAppearanceData { BoardThemeId = 2 }));
			Assert.Equal(1800, game.Get<IResourcesModel>().PremiumCurrency);
			Assert.Contains(2, Saved(game).PlayerMetaData.AvailableBoardSkins);
			Assert.Equal(2, Saved(game).BoardData.Skin);

			Await(game, inventory.ChangeAppearence(new ChangeAppearanceData { BoardThemeId = 0 }));
			Await(game, inventory.ChangeAppearence(new ChangeAppearanceData { BoardThemeId = 2 }));
			Assert.Equal(1800, game.Get<IResourcesModel>().PremiumCurrency);
		}

		// Job 54: unlocking a theme through the server unlocks it in the inventory, selects it and marks it new (job 55).
		[Fact]
		public void UnlockingAThemeUnlocksAndSelectsIt()
		{
			var game = GameHarness.Boot();
			var inventory = game.Get<IInventoryModel>();
			int? selected = null;

			Await(game, inventory.UnlockTheme(1, true).Then(theme => { selected = theme; }));

			Assert.Equal(1, selected);
			Assert.Contains(1, inventory.InventoryData.UnlockedThemeIds);
			Assert.Equal(1, game.Get<IInventoryNewCollectedModel>().GetNewCollectedCount());
			Assert.Contains(1, Saved(game).PlayerMetaData.AvailableBoardSkins);
			Assert.Equal(1, Saved(game).BoardData.Skin);
		}

		// Job 54: refreshing the theme selection costs 10 gems only when more than one theme is offered.
		[Fact]
		public void RefreshingTheThemeSelectionChargesOnlyARefreshableSelection()
		{
			var game = GameHarness.Boot();
			BoardKings.Themes.Communication.ServerResponseRefreshThemeSelection response = null;

			Await(game, game.Get<IGameServerMediatorService>().RequestRefreshThemeSelection().Then(r => { response = r; }));

			var price = response.IsSelectionRefreshable ? 10 : 0;
			Assert.Equal(response.IsSelectionRefreshable, response.ThemeSelectionList.Count > 1);
			Assert.Equal(price, response.RefreshPrice.PremiumCurrency);
			Assert.Equal(2000 - price, response.CurrentResources.PremiumCurrency);
			Assert.Equal(2000 - price, Saved(game).PlayerData.Resources.PremiumCurrency);
		}

		// Job 55: items collected without the server (a won dice, a completed set's theme) are marked new until the inventory resets them.
		[Fact]
		public void CollectedItemsAreNewUntilReset()
		{
			var game = GameHarness.Boot();
			var inventory = game.Get<IInventoryModel>();
			var collected = game.Get<IInventoryNewCollectedModel>();

			inventory.UnlockDice(12);
			inventory.UnlockTheme(3, false);

			Assert.True(collected.IsDiceNew(12));
			Assert.False(collected.IsDiceNew(10));
			Assert.Contains(3, inventory.InventoryData.UnlockedThemeIds);
			Assert.Equal(2, collected.GetNewCollectedCount());
			collected.ResetAllItems();
			Assert.Equal(0, collected.GetNewCollectedCount());
			Assert.False(collected.IsDiceNew(12));
		}

		// Job 55: an avatar collected a second time (a duplicate from a box) stays listed once among the unlocked avatars.
		[Fact]
		public void AnAvatarCollectedTwiceIsUnlockedOnce()
		{
			var game = GameHarness.Boot();
			var inventory = game.Get<IInventoryModel>();

			inventory.CollectAvatar(new AvatarData { AvatarId = 5, TimesCollected = 1 });
			inventory.CollectAvatar(new AvatarData { AvatarId = 5, TimesCollected = 2 });

			Assert.Single(inventory.InventoryData.UnlockedAvatarIds, id => id == 5);
			Assert.Equal(2, inventory.InventoryData.GetAvatarById(5).TimesCollected);
		}

		// Job 56: after login the friends and requests are listed; approving a request makes a friend, deleting removes one.
		[Fact]
		public void FriendsAreListedApprovedAndDeleted()
		{
			var game = GameHarness.Boot();
			var friends = game.Get<IFriendsManagementService>();
			Assert.True(game.RunUntil(() => friends.IsInitialized));
			Assert.NotEmpty(friends.Friends);
			var invite = Assert.Single(friends.Invites);

			Await(game, friends.ApproveRequest(invite.Player.PublicPlayerId));
			Assert.Empty(friends.Invites);
			Assert.True(friends.IsFriend(new BasePlayer { PublicPlayerId = "Some ID" }));

			var deleted = friends.Friends[0];
			Await(game, friends.DeleteFriend(deleted.PublicPlayerId));
			Assert.False(friends.IsFriend(deleted));

			BoardKings.FriendConnector.Communication.Responses.ServerResponseSearchFriend found = null;
			Await(game, friends.SearchPlayer("ABCD").Then(r => { found = r; }));
			Assert.NotNull(found.FriendData);
		}

		// Job 56: a search for a code with letters outside ASCII sends them to the server as they are (the JSON body is
		// UTF-8).
		[Fact]
		public void AFriendSearchSendsItsCodeWhole()
		{
			var game = GameHarness.Boot();
			var bodies = new List<string>();
			((MideRel.ServerComms.GameServerComms.GameServerCommunicator)game.Get<MideRel.ServerComms.Interfaces.IServerCommunicator>())
				.OnSendRequest += e => bodies.Add(System.Text.Encoding.UTF8.GetString(e.PostData));

			Await(game, game.Get<IFriendsManagementService>().SearchPlayer("Zo\u00eb-\u5317"));

			Assert.Contains(bodies, b => b.Contains("\"FriendCode\":\"Zo\u00eb-\u5317\""));
		}

		// Job 57: out of rolls again after the first time's Facebook offer, the invite-a-buddy popup's invite button reports the
		// click with the login's share URL and hands the share sheet the title and the message holding the URL.
		[Fact]
		public void InviteButtonSharesTheLoginsInviteLink()
		{
			var game = GameHarness.Boot();
			var analytics = DispatchProxy.Create<IBKAnalyticsManager, AnalyticsRecorder>();
			var recorder = (AnalyticsRecorder)(object)analytics;
			recorder.Real = game.Get<IBKAnalyticsManager>();
			game.Context.injectionBinder.Unbind<IBKAnalyticsManager>();
			game.Context.injectionBinder.Bind<IBKAnalyticsManager>().ToValue(analytics);
			var warnings = new List<string>();
			Application.logMessageReceived += (m, s, t) => { if (t == LogType.Warning) warnings.Add(m); };
			game.Get<IResourcesModel>().SetEnergy(0, true);
			void OutOfRolls()
			{
				game.Get<RequestThrowDiceSignal>().Dispatch();
				game.RunFrames(30);
				UnityEngine.Object.FindObjectOfType<PopupOneClickBuyRollsView>().GetComponentsInChildren<UnityEngine.UI.Button>()
					.Single(b => b.name == "closeButton").OnPointerClick(null);
				game.RunFrames(1);
			}

			OutOfRolls();
			UnityEngine.Object.FindObjectOfType<PopupFacebookConnectView>().GetElement("closeButton").OnPointerClick(null);
			OutOfRolls();
			UnityEngine.Object.FindObjectOfType<PopupInviteABuddyView>().GetElement("inviteButton").OnPointerClick(null);

			var invite = game.Get<ISessionModel>().LastLoginResponse.InviteMetaData;
			Assert.Equal(invite.ShareURL, Assert.Single(recorder.Sent.OfType<BKAnalyticsEventInviteFriendClicked>()).LinkID);
			var message = string.Format(invite.InviteMessageFormat, invite.ShareURL);
			Assert.Contains(invite.ShareURL, message);
			Assert.Contains(warnings, w => w.EndsWith($"No share sheet for \"{invite.InviteTitle}\": {message}"));
		}

		// Job 58: a claimable friendship prize is granted once; claiming it again is refused.
		[Fact]
		public void AFriendshipPrizeIsClaimedOnlyOnce()
		{
			var game = GameHarness.Boot();
			var prize = game.Get<IFriendshipPrizeService>().GetNextPrize();
			Assert.Equal(FriendInvitePrizeType.Claimable, prize.Type);
			var before = Saved(game).PlayerData.Resources.Clone();
			var gsms = game.Get<IGameServerMediatorService>();

			ServerResponseClaimFriendPrize claimed = null;
			gsms.RequestClaimFriendPrize(prize.Id).Then(r => claimed = r);
			Assert.True(game.RunUntil(() => claimed != null));
			Assert.Equal(before + prize.Prize, Saved(game).PlayerData.Resources);
			Assert.Equal(FriendInvitePrizeType.Claimed, claimed.FriendshipPrizeData.Prizes.First(p => p.Id == prize.Id).Type);

			Exception refused = null;
			gsms.RequestClaimFriendPrize(prize.Id).Fail(e => refused = e);
			Assert.True(game.RunUntil(() => refused != null));
			Assert.Equal(before + prize.Prize, Saved(game).PlayerData.Resources);
		}

		// Job 59: the leaderboard request asks for the three boards and each answer lands in its own list.
		[Fact]
		public void LeaderboardRequestFillsEachBoard()
		{
			var game = GameHarness.Boot();
			var model = game.Get<ILeaderboardModel>();
			var stale = new List<BasePlayer> { new BasePlayer { PublicPlayerId = "stale" } };
			model.UpdateLeaderboardList(stale, LeaderBoardType.Regional);
			model.UpdateLeaderboardList(stale, LeaderBoardType.Friends);
			var updated = new List<LeaderBoardType>();
			model.LeaderboardModelUpdated.AddListener(updated.Add);

			game.Get<RequestLeaderboardSignal>().Dispatch();

			Assert.True(game.RunUntil(() => updated.Contains(LeaderBoardType.Regional) && updated.Contains(LeaderBoardType.Friends)));
			Assert.Empty(model.RegionalLeaderboardList);
			Assert.Empty(model.FriendsLeaderboardList);
		}

		// Job 59: a friends board from the server drops players without an id, ranks by score and finds the player's place.
		[Fact]
		public void FriendsBoardIsRankedByScore()
		{
			var game = GameHarness.Boot();
			var model = game.Get<ILeaderboardModel>();
			var me = game.Get<IPlayerModel>().GetBasePlayerClone();
			var board = new List<BasePlayer>
			{
				new BasePlayer { PublicPlayerId = "low", Score = me.Score - 1 },
				new BasePlayer { PublicPlayerId = null, Score = me.Score + 900 },
				me,
				new BasePlayer { PublicPlayerId = "high", Score = me.Score + 100 },
			};

			game.Get<ResponseLeaderboardSignal>().Dispatch(board, LeaderBoardType.Friends);

			Assert.Equal(new[] { "high", me.PublicPlayerId, "low" }, model.FriendsLeaderboardList.Select(p => p.PublicPlayerId).ToArray());
			Assert.Equal(2, model.GetFriendLeaderboardPlayerPlace());
			Assert.Equal(0, model.GetGlobalLeaderboardPlayerPlace());
		}

		// Job 60: the twitter share reward is granted by the server and kept in the saved player.
		[Fact]
		public void TwitterShareRewardIsSaved()
		{
			var first = GameHarness.Boot();
			var done = false;
			Await(first, first.Get<IGameServerMediatorService>().GetTwitterShareRewards().Then(() => { done = true; }));
			Assert.True(done);

			var game = GameHarness.Boot(persistentDataPath: first.PersistentDataPath);
			Assert.Equal(2150, game.Get<IResourcesModel>().PremiumCurrency);
		}

		// Job 60: the share popup is offered on its event until it is closed, in any way (the board's creation, which
		// starts it at login, doesn't run headless: the flow manager is started here as PostLoginCommand does).
		[Fact]
		public void TwitterPopupIsOfferedUntilClosed()
		{
			var game = GameHarness.Boot();
			var flow = game.Get<ITwitterShareFlowManager>();
			flow.Initialize(150, TwitterPopupModeType.OnLogin);
			Assert.True(flow.ShouldShowPopupOnEvent(TwitterPopupModeType.OnLogin));
			Assert.False(flow.ShouldShowPopupOnEvent(TwitterPopupModeType.OnOutOfRolls));
			TwitterPopupCloseType? closed = null;
			flow.DisplayPopup().Then(type => { closed = type; });

			game.Get<TwitterPopupClosedSignal>().Dispatch(TwitterPopupCloseType.Dismiss);

			Assert.Equal(TwitterPopupCloseType.Dismiss, closed);
			Assert.False(flow.ShouldShowPopupOnEvent(TwitterPopupModeType.OnLogin));
		}

		// Job 61: news loaded from a response count as unread until the panel saves the read time; newer news are unread again.
		[Fact]
		public void NewsAreUnreadUntilTheReadTimeIsSaved()
		{
			var game = GameHarness.Boot();
			var news = game.Get<INewsNotificationsModel>();
			var saved = 0;
			game.Get<FinishedSavingLatestNewsTimeSignal>().AddListener(() => saved++);

			game.Get<SaveLatestNewsTimeSignal>().Dispatch(3);
			Assert.Equal(0, saved);

			game.Get<LoadNewsSignal>().Dispatch(new List<BaseNewsItem> { News(200), News(100) }, false);
			Assert.Equal(2, news.NewNewsCount);
			Assert.Equal(200, news.GetLastNewsItem().When);

			game.Get<SaveLatestNewsTimeSignal>().Dispatch(3);
			Assert.Equal(1, saved);
			Assert.Equal(0, news.NewNewsCount);

			game.Get<LoadNewsSignal>().Dispatch(new List<BaseNewsItem> { News(100), News(200), News(300) }, false);
			Assert.Equal(1, news.NewNewsCount);
		}

		// Job 62: five stars open the store page and then the thanks popup, which answers the caller on ok; two stars open the
		// sorry popup instead.
		[Fact]
		public void RatingOpensTheStoreOrSaysSorry()
		{
			var game = GameHarness.Boot();
			var logs = new List<string>();
			UnityEngine.Application.logMessageReceived += (m, _, _) => logs.Add(m);
			var high = new RateUsData { CallbackPromise = new Promise() };
			var answered = 0;
			high.CallbackPromise.Then(() => answered++);
			game.Get<ShowPopupSignal>().Dispatch(new ShowPopupData(PopupType.RateUsStars, high, PopupPriorityType.Critical));
			game.RunFrames(1);

			UnityEngine.Object.FindObjectOfType<PopupRateUsStarsView>().GetElement("star5Button").OnPointerClick(null);
			game.RunFrames(1);

			Assert.Contains(logs, l => l.StartsWith("OpenURL: https://play.google.com/store/apps/details?id="));
			Assert.Equal(5, high.SelectedAmountOfStart);
			Assert.Equal(0, answered);
			UnityEngine.Object.FindObjectOfType<PopupRateUsThanksView>().GetElement("okButton").OnPointerClick(null);
			Assert.Equal(1, answered);

			logs.Clear();
			game.Get<ShowPopupSignal>().Dispatch(new ShowPopupData(PopupType.RateUsStars, new RateUsData(), PopupPriorityType.Critical));
			game.RunFrames(1);
			UnityEngine.Object.FindObjectOfType<PopupRateUsStarsView>().GetElement("star2Button").OnPointerClick(null);
			game.RunFrames(1);

			Assert.NotNull(UnityEngine.Object.FindObjectOfType<PopupRateUsSorryMediator>());
			Assert.Null(UnityEngine.Object.FindObjectOfType<PopupRateUsThanksView>());
			Assert.DoesNotContain(logs, l => l.StartsWith("OpenURL"));
		}

		// Job 63: with a tournament running, its service reads the prizes and leaderboard and collects the prize once.
		[Fact]
		public void TournamentPrizeIsCollected()
		{
			var game = GameHarness.Boot();
			using var _ = Relogin(game, (config, on) => config.TournamentMockConfiguration.TournamentActive = on);
			var tournament = game.Get<ITournamentCampaignService>().ActiveTournamentService;
			Assert.Equal("Christmas", tournament.TrialId);

			Await(game, tournament.GetLeaderboard());
			Assert.NotEmpty(tournament.Prizes);
			Assert.NotNull(tournament.GetLeaderboardPlayerById(game.Get<IPlayerModel>().PublicPlayerId));

			Await(game, tournament.CollectTrialPrize());
			Assert.True(tournament.PrizeClaimed);
			Assert.Equal(2300, Saved(game).PlayerData.Resources.PremiumCurrency);
			Assert.Contains(2, Saved(game).PlayerMetaData.AvailableBoardSkins);

			// A trial the server doesn't know is refused and its prize stays unclaimed.
			var unknown = new TournamentService(game.Get<IGameServerMediatorService>(), new TrialServiceData("Easter", "Easter", TournamentStateType.Complete));
			Exception refused = null;
			unknown.CollectTrialPrize().Catch(e => refused = e);
			Assert.True(game.RunUntil(() => refused != null));
			Assert.False(unknown.PrizeClaimed);
			Assert.Equal(2300, Saved(game).PlayerData.Resources.PremiumCurrency);
		}

		// Job 63: the tournament counter shows a zero count of hours or minutes: 7 hours read 7H 0M, 1 day 5 minutes 1D 0H 5M.
		[Fact]
		public void TournamentTimeLeftShowsZeroCounts()
		{
			Assert.Equal("7H 0M", TimeSpan.FromHours(7).ToTimerDisplayFormat());
			Assert.Equal("1D 0H 5M", new TimeSpan(1, 0, 5, 0).ToTimerDisplayFormat(true));
		}

		// Job 64: with a challenge running, the challenge service collects its prize from the server.
		[Fact]
		public void ChallengePrizeIsCollected()
		{
			var game = GameHarness.Boot();
			using var _ = Relogin(game, (config, on) => config.ChallengeMockConfiguration.ChallengeActive = on);
			var challenge = game.Get<IChallengeService>();
			Assert.Equal("Challenge", challenge.TrialId);

			Await(game, challenge.CollectTrialPrize());

			Assert.True(challenge.PrizeClaimed);
			Assert.Equal(2300, Saved(game).PlayerData.Resources.PremiumCurrency);
			Assert.Equal(300, Saved(game).PlayerData.Resources.Keys);
		}

		static void Await(GameHarness game, IPromise promise)
		{
			var settled = false;
			promise.Then(() => { settled = true; }).Catch(e => throw new Exception("rejected", e));
			Assert.True(game.RunUntil(() => settled), "the promise did not resolve");
		}

		static void Await<T>(GameHarness game, IPromise<T> promise) => Await(game, promise.Then(_ => Promise.Resolved()));

		static MockServerPlayerData Saved(GameHarness game) => MockServerPlayerData.GetPlayerData(game.Get<IPlayerModel>().PublicPlayerId);

		static BaseNewsItem News(long when) => new BaseNewsItem(new BasePlayer { Name = "rival" }) { When = when };

		// Switches on a mock setting and logs in again as the game does after the tutorial (StartInstantLoginSignal).
		// The mock configuration outlives the game: disposing the result switches the setting off again.
		static IDisposable Relogin(GameHarness game, Action<MockConfiguration, bool> set)
		{
			var config = game.Get<IConfigurationManager>().GetConfiguration<MockConfiguration>();
			set(config, true);
			var done = false;
			game.Get<InstantLoginCompletedSignal>().AddOnce(() => done = true);
			game.Get<StartInstantLoginSignal>().Dispatch(false);
			Assert.True(game.RunUntil(() => done), "the instant login did not complete");
			return new Undo(() => set(config, false));
		}

		// Keeps the session events sent through it and passes every call on to the game's analytics manager.
		public class AnalyticsRecorder : DispatchProxy
		{
			public IBKAnalyticsManager Real;
			public readonly List<object> Sent = new List<object>();

			protected override object Invoke(MethodInfo method, object[] args)
			{
				if (method.Name == nameof(IBKAnalyticsManager.SendSessionEvent))
					Sent.Add(args[0]);
				return method.Invoke(Real, args);
			}
		}

		sealed class Undo : IDisposable
		{
			readonly Action _undo;
			public Undo(Action undo) { _undo = undo; }
			public void Dispose() => _undo();
		}
	}
}
