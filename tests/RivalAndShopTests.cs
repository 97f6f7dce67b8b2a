using System;
using System.Collections.Generic;
using System.Linq;
using BoardKings.Admin;
using BoardKings.Board;
using BoardKings.Dice;
using BoardKings.Dice.Signals;
using BoardKings.Economy;
using BoardKings.Game.ServerMock.Server;
using BoardKings.GUI.Popup;
using BoardKings.GUI.Popup.Signals;
using BoardKings.GUI.Shop;
using BoardKings.GUI.Shop.Communication.Signals;
using BoardKings.Jail;
using BoardKings.Mingleboard.Data;
using BoardKings.Mingleboard.Signals;
using BoardKings.MiniGames.PiggyBank.Communication.Signals;
using BoardKings.MissionPanel.Signals;
using BoardKings.Navigation;
using BoardKings.PartyMode;
using BoardKings.PartyMode.Communication;
using BoardKings.Player;
using BoardKings.Player.Signals;
using BoardKings.Shop;
using BoardKings.TrainSystem.Signals;
using BoardKings.Utils;
using Xunit;

namespace Game.Tests
{
	public class RivalAndShopTests
	{
		// Job 44: the train's board request loads a rival board; the player stands on its airport.
		[Fact]
		public void GoingToABoardLoadsTheRivalBoard()
		{
			var game = GameHarness.Boot();
			var board = game.Get<IBoardModel>();

			Travel(game);

			Assert.False(board.IsOwnBoard);
			Assert.Equal(Mock().AttackPlayerData.PublicPlayerId, board.BoardOwner.PublicPlayerId);
			Assert.Equal(20, board.CurrenMingleTileTypeDistribution.Count);
			Assert.Equal(Mock().PlayerData.CurrentTile, game.Get<IPlayerModel>().CurrentOnBoardIndex);
			Assert.NotNull(Mock().AttackPlayerBoardData);
		}

		// Job 45: a roll on a rival board is answered by the server and moves the player to the tile it chose,
		// granting its loot (the landing's effects then need the board's tile positions, which aren't headless).
		[Fact]
		public void ARollOnARivalBoardMovesThePlayerToTheLandedTile()
		{
			var game = GameHarness.Boot();
			Travel(game);
			var start = game.Get<IPlayerModel>().CurrentOnBoardIndex;
			var keys = Mock().PlayerData.Resources.Keys;

			var move = Roll(game, new byte[] { 2 }, MingleTileType.Key);

			Assert.Equal(new[] { (start + 1) % 20, (start + 2) % 20 }, move.Steps.Select(s => s.PathTileIndex));
			Assert.Equal(MingleTileType.Key, move.Steps.Last().MingleTileType);
			Assert.Equal((start + 2) % 20, Mock().PlayerData.CurrentTile);
			Assert.True(Mock().PlayerData.Resources.Keys > keys);
		}

		// Job 45/48: a roll past the airport stops there and the server sends the player home.
		[Fact]
		public void ARollPastTheAirportStopsThere()
		{
			var game = GameHarness.Boot();
			Travel(game);
			var airport = game.Get<IPlayerModel>().CurrentOnBoardIndex;

			var move = Roll(game, new byte[] { 6, 6, 6, 6 }, MingleTileType.Key);

			Assert.Equal(20, move.Steps.Count);
			Assert.Equal(airport, move.Steps.Last().PathTileIndex);
			Assert.Null(Mock().AttackPlayerBoardData);
		}

		// Job 47: a cop tile jails the player (the server's login keeps it over a restart); going home frees them.
		[Fact]
		public void AJailedPlayerGoesHome()
		{
			var game = Jailed();
			var player = game.Get<IPlayerModel>();
			Assert.True(player.IsInJail);
			Assert.False(game.Get<IBoardModel>().IsOwnBoard);
			var home = false;
			game.Get<UnJailPlayerToHomeSignal>().AddListener((b, q) => home = true);

			game.Get<IJailService>().GoHome();
			game.RunUntil(() => home, 600);

			Assert.True(home);
			Assert.False(player.IsInJail);
			Assert.False(Mock().PlayerData.IsInJail);
			Assert.Equal(Mock().TrainStationIndex, player.CurrentOnBoardIndex);
		}

		// Job 47: in jail, a roll without a double keeps the player jailed at a lower fine; a double frees them home.
		[Fact]
		public void AJailedPlayerRollsOutWithADouble()
		{
			var game = Jailed();
			var player = game.Get<IPlayerModel>();
			var fine = player.JailFine;
			var home = false;
			game.Get<UnJailPlayerToHomeSignal>().AddListener((b, q) => home = true);

			Roll(game, new byte[] { 1, 2 }, MingleTileType.Key, moves: false);
			Assert.True(player.IsInJail);
			Assert.True(player.JailFine.Keys < fine.Keys);

			Roll(game, new byte[] { 3, 3 }, MingleTileType.Key, moves: false);
			Assert.True(home);
			Assert.False(player.IsInJail);
			Assert.False(Mock().PlayerData.IsInJail);
		}

		// Job 47: a jailed player who can't afford the fine is offered gems instead, and one without rolls can't roll.
		[Fact]
		public void AJailedPlayerWithoutMeansIsRefused()
		{
			var game = Jailed(m => { m.PlayerData.CurrentJailFine = new BKResource { Keys = 100000 }; m.PlayerData.Resources.Energy = 0; });
			var popups = new List<PopupType>();
			var noRolls = false;
			game.Get<ShowPopupSignal>().AddListener(p => popups.Add(p.PopupType));
			game.Get<StartNotEnoughRollsSignal>().AddListener(() => noRolls = true);

			game.Get<IJailService>().PayFine();
			game.Get<RequestAttackDiceThrowSignal>().Dispatch();
			game.RunFrames(60);

			Assert.Contains(PopupType.OutOfGems, popups);
			Assert.True(noRolls);
			Assert.True(game.Get<IPlayerModel>().IsInJail);
			Assert.True(Mock().PlayerData.IsInJail);
			Assert.Equal(0, Mock().JailEscaspeTrowCount);
		}

		// Job 46: smashing the rival's piggy bank moves keys from the board owner to the player.
		[Fact]
		public void SmashingThePiggyBankTakesTheOwnersKeys()
		{
			var game = GameHarness.Boot();
			Travel(game);
			var board = game.Get<IBoardModel>();
			var ownerKeys = board.BoardOwner.Resources.Keys;
			var mockKeys = Mock().PlayerData.Resources.Keys;

			game.Get<RequestPiggyBankMiniGameResultSignal>().Dispatch(0.5f);
			game.RunUntil(() => board.BoardOwner.Resources.Keys != ownerKeys, 600);

			Assert.Equal(ownerKeys - 40, board.BoardOwner.Resources.Keys);
			Assert.Equal(mockKeys + 40, Mock().PlayerData.Resources.Keys);
		}

		// Job 48: once the train home leaves the rival station, the player's own board is put back (the train's
		// camera and station views aren't in the scene, so the sequence is started where it hands over).
		[Fact]
		public void TheTrainHomeRestoresTheOwnBoard()
		{
			var game = GameHarness.Boot();
			var board = game.Get<IBoardModel>();
			var own = board.BoardData.Clone();
			Travel(game);

			game.Get<GotBackToPlayerBoardSignal>().Dispatch(own, new List<BoardKings.Building.BuildingUpgradeData>());
			game.RunUntil(() => board.IsOwnBoard, 600);

			Assert.True(board.IsOwnBoard);
			Assert.Null(board.CurrenMingleTileTypeDistribution);
			Assert.Equal(own.Buildings.Select(b => b.SkinVariation), board.BoardData.Buildings.Select(b => b.SkinVariation));
		}

		// Job 49: buying a bundle with premium currency grants its items and takes its price.
		[Fact]
		public void BuyingABundleWithGemsGrantsItsItems()
		{
			var game = GameHarness.Boot();
			var resources = game.Get<IResourcesModel>();
			var bundle = game.Get<IShopModel>().ShopItems.First(b => !b.IsInApp() && b.FirstItem.ItemType == PurchaseItemType.Keys);

			game.Get<RequestItemPurchaseSignal>().Dispatch(bundle, PurchaseItemSourceType.Store);
			game.RunUntil(() => resources.Keys != 200, 600);

			Assert.Equal(200 + bundle.FirstItem.Amount, resources.Keys);
			Assert.Equal(2000 - bundle.Price, resources.PremiumCurrency);
			Assert.Equal(resources.Keys, Mock().PlayerData.Resources.Keys);
			Assert.Equal(2000 - bundle.Price, Mock().PlayerData.Resources.PremiumCurrency);
		}

		// Job 49: the shop shows an amount over 9,999 to three significant digits: 10,100 coins read 10.1K, not 10K.
		[Fact]
		public void ShopAmountsKeepThreeSignificantDigits()
		{
			Assert.Equal("10.1K", StringFormattingUtils.GetCommaShortFormatCash(10100, 9999L));
			Assert.Equal("11.7K", StringFormattingUtils.GetCommaShortFormatCash(11700, 9999L));
		}

		// Job 50: billing answers unpaid, so a real-money bundle is not granted and its server transaction is cancelled.
		[Fact]
		public void AnUnpaidInAppPurchaseGrantsNothing()
		{
			var game = GameHarness.Boot();
			var resources = game.Get<IResourcesModel>();
			var bundle = game.Get<IShopModel>().ShopItems.First(b => b.IsInApp());
			var failed = false;
			var succeeded = false;
			game.Get<PostFailedItemPurchaseSignal>().AddListener(r => failed = true);
			game.Get<PostSuccessfulItemPurchaseSignal>().AddListener((b, i, p, t) => succeeded = true);

			game.Get<RequestItemPurchaseSignal>().Dispatch(bundle, PurchaseItemSourceType.Store);
			game.RunUntil(() => failed || succeeded, 600);
			game.RunFrames(30);

			Assert.True(failed);
			Assert.False(succeeded);
			Assert.Equal(2000, resources.PremiumCurrency);
			Assert.Equal(2000, Mock().PlayerData.Resources.PremiumCurrency);
			Assert.Empty(Mock().IapTransactionIdsToBundles);
		}

		// Job 51: a promotion's bundle is bought directly through the server, and a navigation button opens the
		// shop at its section; quests aren't offered on a rival board.
		[Fact]
		public void NavigationOffersBuyOrOpenTheirTarget()
		{
			var game = GameHarness.Boot();
			var resources = game.Get<IResourcesModel>();
			var navigation = game.Get<INavigationService>();
			var bundle = game.Get<IShopModel>().ShopItems.First(b => !b.IsInApp() && b.FirstItem.ItemType == PurchaseItemType.Keys);
			ShopOpenParameters opened = null;
			game.Get<OpenShopSignal>().AddListener(p => opened = p);

			navigation.Navigate(NavigationActionType.ItemBundlePurchase, NavigationSourceType.Promotion, bundle);
			navigation.Navigate(NavigationActionType.GemStore, NavigationSourceType.NavigationButton);
			game.RunUntil(() => resources.Keys != 200, 600);

			Assert.Equal(200 + bundle.FirstItem.Amount, resources.Keys);
			Assert.Equal(ShopSectionType.Premium, opened.SectionItemType);
			Assert.Equal(PurchaseTriggerType.NavigationButton, opened.PurchaseTriggerType);

			Travel(game);
			var questsOpened = false;
			game.Get<OpenMissionPanelSignal>().AddListener(() => questsOpened = true);
			navigation.Navigate(NavigationActionType.QuestPanel, NavigationSourceType.NavigationButton);
			Assert.False(questsOpened);
		}

		// Job 52: the after-purchase party popup's start button closes it and asks the server, which answers with the
		// party's resources and spends the player's right to a party (the party manager's view isn't in the scene, so
		// the popup is shown as it shows it).
		[Fact]
		public void StartingAPartyUsesUpTheRightToIt()
		{
			var game = GameHarness.Boot();
			Mock().PlayerData.StateFlags |= PlayerStateFlags.AbleToStartParty;
			ServerResponseStartParty party = null;
			var context = new BoardKings.GUI.Popup.PartyMode.PartyPopupContext(30);
			context.ClosedPromise.Then(r => party = r);
			game.Get<ShowPopupSignal>().Dispatch(new ShowPopupData(PopupType.AfterPurchaseParty, context, PopupPriorityType.Regular));
			game.RunFrames(1);

			UnityEngine.Object.FindObjectOfType<PopupView>().GetComponentsInChildren<UnityEngine.UI.Button>().Single(b => b.name == "startButton").OnPointerClick(null);
			Assert.Null(UnityEngine.Object.FindObjectOfType<PopupView>());
			game.RunUntil(() => party != null, 600);

			Assert.NotNull(party);
			Assert.False(party.CollectiblePartyResources.IsZero);
			Assert.Equal((PlayerStateFlags)0, Mock().PlayerData.StateFlags & PlayerStateFlags.AbleToStartParty);
			Assert.False(game.Get<IPartyModeService>().HasPartyPending);
		}

		static MockServerPlayerData Mock() => MockServerPlayerData.GetPlayerData("default tester");

		// A player jailed by a cop on a rival board, started again: the server's login gives the jail.
		static GameHarness Jailed(Action<MockServerPlayerData> beforeRestart = null)
		{
			var game = GameHarness.Boot();
			Travel(game);
			Roll(game, new byte[] { 3 }, MingleTileType.Cop);
			Assert.True(Mock().PlayerData.IsInJail);
			beforeRestart?.Invoke(Mock());
			Mock().SavePlayerData();
			return GameHarness.Boot(persistentDataPath: game.PersistentDataPath);
		}

		static void Travel(GameHarness game)
		{
			game.Get<RequestGoToBoardSignal>().Dispatch(new RequestGoToBoardData { TravelToType = TravelType.Random });
			Assert.True(game.RunUntil(() => !game.Get<IBoardModel>().IsOwnBoard, 2000), "the rival board did not load");
		}

		// Rolls the given dice (the admin's next throw) onto a tile marked with the given type, playing the dice
		// and token views' part (not in the scene): the dice show at once, the token arrives; gives the client's move.
		static PlayerMoveData Roll(GameHarness game, byte[] dice, MingleTileType type, bool moves = true)
		{
			var tile = (game.Get<IPlayerModel>().CurrentOnBoardIndex + dice.Sum(d => d)) % 20;
			Mock().CurrentMingleTileDistribution[tile].Type = type;
			game.Get<IBoardModel>().CurrenMingleTileTypeDistribution[tile].Type = type;
			game.Get<IAdminModel>().NextThrowDiceResult = dice;
			PlayerMoveData move = null;
			var ended = false;
			Action<IList<byte>> showDice = d =>
			{
				var shown = new strange.extensions.promise.impl.Promise<DiceLandData>();
				game.Get<DiceAnimationStartedSignal>().Dispatch(shown);
				shown.ReportProgress(1f);
			};
			Action<PlayerMoveData, strange.extensions.promise.api.IPromise> arrive = (m, arrived) => { move = m; arrived.Dispatch(); };
			Action<List<byte>> end = d => ended = true;
			game.Get<ShowDiceThrowSignal>().AddListener(showDice);
			game.Get<ShowPlayerMoveSignal>().AddListener(arrive);
			game.Get<AttackDiceFlowEndedSignal>().AddListener(end);
			game.Get<RequestAttackDiceThrowSignal>().Dispatch();
			game.RunUntil(() => moves ? move != null : ended, 600);
			game.Get<ShowDiceThrowSignal>().RemoveListener(showDice);
			game.Get<ShowPlayerMoveSignal>().RemoveListener(arrive);
			game.Get<AttackDiceFlowEndedSignal>().RemoveListener(end);
			Assert.True(moves ? move != null : ended, "the roll did not end");
			return move;
		}
	}
}
