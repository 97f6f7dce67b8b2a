using System;
using System.Collections.Generic;
using System.Linq;
using BoardKings.Admin;
using BoardKings.Board;
using BoardKings.Building;
using BoardKings.Building.Signals;
using BoardKings.Cards;
using BoardKings.Cards.Signals;
using BoardKings.Dice;
using BoardKings.Dice.Communication;
using BoardKings.Dice.Signals;
using BoardKings.Economy;
using BoardKings.Game.Communication;
using BoardKings.Game.ServerMock.Server;
using BoardKings.Game.Signals;
using BoardKings.Gatcha;
using BoardKings.Gatcha.Signals;
using BoardKings.GUI.Popup;
using BoardKings.GUI.Popup.Signals;
using BoardKings.GUI.Shop.Communication.Signals;
using BoardKings.Player;
using BoardKings.Player.Signals;
using BoardKings.Police;
using BoardKings.Police.Signals;
using BoardKings.Population;
using BoardKings.Quests;
using BoardKings.Services;
using BoardKings.Shop;
using BoardKings.Steal;
using BoardKings.Timing;
using BoardKings.VideoReward;
using strange.extensions.promise.impl;
using Xunit;

namespace Game.Tests
{
	public class BoardTests
	{
		// Job 17: a roll of 2+3 moves the player from the start to tile 5, costs one roll and pays the passed and landed tiles.
		[Fact]
		public void RollingMovesThePlayerAndPaysTheTiles()
		{
			var game = Boot();
			var resources = game.Get<IResourcesModel>();

			Assert.True(Roll(game, 2, 3));

			Assert.Equal(5, game.Get<IPlayerModel>().CurrentOnBoardIndex);
			Assert.Equal(49, resources.Energy);
			Assert.True(resources.Keys > 200);
			Assert.Equal(5, Saved().PlayerData.CurrentTile);
			Assert.Equal(resources.Keys, Saved().PlayerData.Resources.Keys);
			Assert.Equal(49, Saved().PlayerData.Resources.Energy);

			// Passing the start wraps the position around the 20 tiles.
			Assert.True(Roll(game, 6, 6));
			Assert.True(Roll(game, 6, 6));
			Assert.Equal(9, game.Get<IPlayerModel>().CurrentOnBoardIndex);
			Assert.Equal(9, Saved().PlayerData.CurrentTile);
		}

		// Job 18: the chosen multiplier is sent with the throw; it costs as many rolls as it multiplies the gains, here and on the server.
		[Fact]
		public void AMultiplierCostsAndPaysItsFactor()
		{
			var single = Boot();
			Assert.True(Roll(single, 2, 3));
			var gained = single.Get<IResourcesModel>().Keys - 200;
			var game = Boot();
			var multipliers = game.Get<IMultiplierService>();
			multipliers.SetCurrentMultiplier(multipliers.MultiplierSettings.Single(s => s.Multiplier == 3).MultiplierId);

			Assert.True(Roll(game, 2, 3));

			Assert.Equal(47, game.Get<IResourcesModel>().Energy);
			Assert.Equal(47, Saved().PlayerData.Resources.Energy);
			Assert.Equal(200 + 3 * gained, game.Get<IResourcesModel>().Keys);
			Assert.Equal(200 + 3 * gained, Saved().PlayerData.Resources.Keys);
		}

		// Job 19: with fewer rolls than the multiplier costs the throw is refused and the one-click offer shows; its close button ends
		// the flow while rolls are left; with none its buy button asks to buy the offer (unpaid) and after its close button the
		// device player is asked to connect Facebook.
		[Fact]
		public void OutOfRollsRefusesTheThrowAndOffersRolls()
		{
			var game = Boot();
			var popups = new List<ShowPopupData>();
			game.Get<ShowPopupSignal>().AddListener(popups.Add);
			var statuses = new List<ThrowDiceStatusType>();
			game.Get<ThrowDiceStatusSignal>().AddListener(statuses.Add);
			var ended = 0;
			game.Get<EndOutOfRollsSignal>().AddListener(() => ended++);
			var multipliers = game.Get<IMultiplierService>();
			multipliers.SetCurrentMultiplier(multipliers.MultiplierSettings.Single(s => s.Multiplier == 3).MultiplierId);
			game.Get<IResourcesModel>().SetEnergy(2, true);
			void Click(string button) => UnityEngine.Object.FindObjectOfType<BoardKings.GUI.Popup.OneClickBuy.PopupOneClickBuyRollsView>()
				.GetComponentsInChildren<UnityEngine.UI.Button>().Single(b => b.name == button).OnPointerClick(null);

			game.Get<RequestThrowDiceSignal>().Dispatch();
			game.RunFrames(30);

			Assert.Equal(new[] { ThrowDiceStatusType.NotEnoughRolls }, statuses);
			Assert.Equal(PopupType.OneClickBuyRolls, Assert.Single(popups).PopupType);
			Assert.NotNull(UnityEngine.Object.FindObjectOfType<BoardKings.GUI.Popup.OneClickBuy.PopupOneClickBuyRollsMediator>());
			Assert.Equal(0, Saved().PlayerData.CurrentTile);
			Click("closeButton");
			Assert.Single(popups);
			Assert.Equal(1, ended);

			var bought = new List<ItemsBundle>();
			game.Get<RequestItemPurchaseSignal>().AddListener((bundle, source) => bought.Add(bundle));
			game.Get<IResourcesModel>().SetEnergy(0, true);
			game.Get<RequestThrowDiceSignal>().Dispatch();
			game.RunFrames(30);
			Click("buyButton");
			game.RunFrames(30);
			Assert.Equal(((OutOfRollsPopupContext)popups.Last().Context).RollsBundle, Assert.Single(bought));
			Click("closeButton");
			Assert.Null(UnityEngine.Object.FindObjectOfType<BoardKings.GUI.Popup.OneClickBuy.PopupOneClickBuyRollsView>());
			Assert.Equal(PopupType.FacebookConnect, popups.Last().PopupType);
			Assert.Equal(0, Saved().PlayerData.CurrentTile);
		}

		// Job 20: the server refills energy for each whole refill period and the timer's end notifies the player-data listeners.
		[Fact]
		public void EnergyRefillsOnTheTimer()
		{
			var game = Boot();
			var saved = Saved();
			saved.PlayerData.Resources.Energy = 10;
			saved.PlayerData.LastReceivedEnergyTimestamp -= TimestampUtil.GetTicksFromSeconds((long)(2.5 * MockLoginSettings.GetDefaultEnergySettings().EnergyRefillDurationInSeconds));
			var changed = false;
			game.Get<PlayerDataChangedSignal>().AddListener(() => changed = true);

			game.Get<LocalTimerFinishedCountingSignal>().Dispatch();
			Assert.True(changed);

			game.Get<IResourcesModel>().SetEnergy(10, true);
			Assert.True(Roll(game, 1, 2));
			Assert.Equal(10 + 2 * MockLoginSettings.GetDefaultEnergySettings().EnergyRefillAmount - 1, Saved().PlayerData.Resources.Energy);
			// The half period not yet refilled stays counted: the next refill is due within the period, not later.
			var due = Saved().PlayerData.LastReceivedEnergyTimestamp + TimestampUtil.GetTicksFromSeconds(MockLoginSettings.GetDefaultEnergySettings().EnergyRefillDurationInSeconds);
			Assert.InRange(due, TimestampUtil.GetCurrentTimestampInTicks(), TimestampUtil.GetCurrentTimestampInTicks() + TimestampUtil.GetTicksFromSeconds(MockLoginSettings.GetDefaultEnergySettings().EnergyRefillDurationInSeconds));
		}

		// Job 21: a cop card sends a cop to the card's tile and changes no resources.
		[Fact]
		public void ACopCardSendsACop()
		{
			var game = Boot();
			var resources = game.Get<IResourcesModel>();
			var keys = resources.Keys;
			var cops = new List<int>();
			game.Get<DispatchPoliceToTileSignal>().AddListener(c => cops.Add(c.PathTileIndex));

			game.Get<ActivateCardSignal>().Dispatch(new CardData { Type = CardType.Cop, NewCopPosition = 4 });
			game.RunFrames(5);

			Assert.Equal(4, Assert.Single(cops));
			Assert.Equal(keys, resources.Keys);
		}

		// Job 21: a move-to-piggy card moves the player by the card's throw, as the other move cards do.
		[Fact]
		public void AMoveToPiggyCardMovesThePlayer()
		{
			var game = Boot();
			var piggy = Saved().BoardData.Tiles.FindIndex(t => Saved().BoardData.Buildings[t.LinkedBuildingIndex].Type == BuildingType.PiggyBank);
			var ended = false;
			game.Get<DiceFlowEndedSignal>().AddListener(_ => ended = true);
			var throwResult = new ServerResponseDiceThrow { NewPosition = (byte)piggy, LandedTileBonus = new BKResource(), CurrentResources = Saved().PlayerData.Resources.Clone() };
			throwResult.DiceResults.Add((byte)piggy);
			throwResult.PassbyBonuses.AddRange(Enumerable.Range(0, piggy).Select(_ => new List<BKResource>()));

			game.Get<ActivateCardSignal>().Dispatch(new CardData { Type = CardType.MoveToPiggy, GainedResources = new BKResource(), ThrowResult = throwResult });

			Assert.True(game.RunUntil(() => ended, 2000));
			Assert.Equal(piggy, game.Get<IPlayerModel>().CurrentOnBoardIndex);
		}

		// Job 22 (the claim; the sequence needs the overlay and card views): a watched video gives a card, paid on the server, and one video less.
		[Fact]
		public void AWatchedVideoGivesACard()
		{
			var game = Boot();
			var before = Saved().PlayerData.Resources;
			var videos = Saved().PlayerData.VideosLeft;
			CardData card = null;

			game.Get<IGameServerMediatorService>().GetVideoRewards(RewardVideoSequenceTriggerType.CardDeckPick).Then(r => card = r.Card);

			Assert.True(game.RunUntil(() => card != null, 300));
			Assert.Equal(videos - 1, Saved().PlayerData.VideosLeft);
			Assert.Equal(before.Keys + card.GainedResources.Keys, Saved().PlayerData.Resources.Keys);
			Assert.Equal(before.PremiumCurrency + card.GainedResources.PremiumCurrency, Saved().PlayerData.Resources.PremiumCurrency);
		}

		// Job 23: a throw on the own board repairs a damaged piggy bank, in the model and on the server.
		[Fact]
		public void ARollRepairsTheDamagedPiggyBank()
		{
			var game = Boot();
			var piggy = game.Get<IBoardModel>().GetFirstBuildingByType(BuildingType.PiggyBank).BuildingData;
			piggy.IsDamaged = true;
			Saved().BoardData.Buildings.First(b => b.Type == BuildingType.PiggyBank).IsDamaged = true;

			Assert.True(Roll(game, 1, 1));

			Assert.False(piggy.IsDamaged);
			Assert.False(Saved().BoardData.Buildings.First(b => b.Type == BuildingType.PiggyBank).IsDamaged);
		}

		// Job 24: landing on a building a rival occupied takes it back and gives the building score.
		[Fact]
		public void LandingOnAnOccupiedBuildingTakesItBack()
		{
			var first = GameHarness.Boot();
			var saved = Saved();
			var index = saved.BoardData.Tiles[3].LinkedBuildingIndex;
			var rival = new BasePlayer { PublicPlayerId = "rival", Name = "Rival" };
			saved.BoardData.Buildings[index].OccupiedBy = rival;
			saved.SavePlayerData();
			var score = saved.PlayerData.Score;
			var game = Boot(first.PersistentDataPath);
			var building = game.Get<IBoardModel>().BuildingTiles[index].BuildingData;
			Assert.Equal("rival", building.OccupiedBy.PublicPlayerId);
			int? takenBack = null;
			game.Get<BuildingTakenBackSignal>().AddListener((i, p) => { takenBack = i; });

			Roll(game, 1, 2);

			Assert.Equal((int)index, takenBack);
			Assert.Null(building.OccupiedBy);
			Assert.Null(Saved().BoardData.Buildings[index].OccupiedBy);
			Assert.True(Saved().PlayerData.Score > score);
		}

		// Job 25: resources the population produced are added at once and sent to the server when the player stops claiming.
		[Fact]
		public void ClaimedPopulationResourcesReachTheServer()
		{
			var game = Boot();
			var resources = game.Get<IResourcesModel>();
			var keys = resources.Keys;

			game.Get<IPopulationService>().OnResourcesClaimed(new BKResource { Keys = 10 });

			Assert.Equal(keys + 10, resources.Keys);
			Assert.True(game.RunUntil(() => Saved().PlayerData.Resources.Keys == keys + 10, 1000));
		}

		// Job 26: landing on the vending machine opens it; the first box after landing is free, the next costs its price, here and on the server.
		[Fact]
		public void TheVendingMachineOpensOnLandingAndSellsBoxes()
		{
			var game = Boot();
			var opened = false;
			game.Get<ShowGatchaSignal>().AddListener(_ => opened = true);
			var machine = game.Get<IVendingMachineModel>();
			var resources = game.Get<IResourcesModel>();
			Assert.True(Roll(game, 4, 6));
			Assert.True(Roll(game, 3, 4));
			Assert.True(opened);
			var gems = resources.PremiumCurrency;

			var first = machine.MachineSlots[0];
			GatchaContentsData contents = null;
			machine.Buy(first).Then(c => contents = c);
			Assert.True(game.RunUntil(() => contents != null, 300));
			Assert.Null(machine.MachineSlots[0]);
			Assert.Equal(gems, resources.PremiumCurrency);

			var second = machine.MachineSlots[1];
			contents = null;
			machine.Buy(second).Then(c => contents = c);
			Assert.True(game.RunUntil(() => contents != null, 300));
			Assert.Equal(gems - second.Price.PremiumCurrency, resources.PremiumCurrency);
			Assert.Equal(resources.PremiumCurrency, Saved().PlayerData.Resources.PremiumCurrency);
		}

		// Job 27 (the steal panel isn't in the scene): each roll counts down to the king steal; the selection the flow sends is
		// paid on the server, which picks a new king and restarts the count.
		[Fact]
		public void RollsCountDownToTheKingStealWhichPays()
		{
			var game = Boot();
			var king = game.Get<IKingStealModel>();
			var rolls = king.RollsToUnlock;

			Assert.True(Roll(game, 1, 2));

			Assert.Equal(rolls - 1, king.RollsToUnlock);
			Assert.Equal(rolls - 1, Saved().RollsToUnlockSteal);
			var keys = Saved().PlayerData.Resources.Keys;
			var oldKing = Saved().CarrotKingPlayer.PublicPlayerId;
			BoardKings.Steal.Communication.ServerResponseSteal steal = null;
			game.Get<IGameServerMediatorService>().RequestStealFromKing(1).Then(r => steal = r);
			Assert.True(game.RunUntil(() => steal != null, 300));
			Assert.Equal(keys + steal.GainedResources.Keys, Saved().PlayerData.Resources.Keys);
			Assert.Equal(rolls, steal.RollsToUnlockKing);
			Assert.NotEqual(oldKing, steal.CarrotKingPlayer.PublicPlayerId);
		}

		// Jobs 28 and 29: landing on the police sends a cop to a tile and offers a cop; buying it charges the offer's gems.
		[Fact]
		public void LandingOnThePoliceSendsACopAndOffersOne()
		{
			var game = Boot();
			var cops = new List<int>();
			game.Get<DispatchPoliceToTileSignal>().AddListener(c => cops.Add(c.PathTileIndex));
			var quest = game.Get<ILandingQuestManager>();
			var resources = game.Get<IResourcesModel>();

			Assert.True(Roll(game, 4, 6));

			Assert.True(Saved().BoardData.Tiles[Assert.Single(cops)].HasCop);
			Assert.True(quest.HasCopToPurchase());
			var price = quest.CopGemPrice();
			var gems = resources.PremiumCurrency;

			quest.PurchaseCop();

			Assert.True(game.RunUntil(() => cops.Count == 2, 300));
			Assert.Equal(gems - price, resources.PremiumCurrency);
			Assert.Equal(gems - price, Saved().PlayerData.Resources.PremiumCurrency);
			Assert.True(quest.HasCopToPurchase());
		}

		// Job 29: without enough gems for the cop the purchase is refused with the out-of-gems popup and nothing is sent.
		[Fact]
		public void ACopWithoutEnoughGemsIsRefused()
		{
			var game = Boot();
			var popups = new List<PopupType>();
			game.Get<ShowPopupSignal>().AddListener(p => popups.Add(p.PopupType));
			var quest = game.Get<ILandingQuestManager>();
			Assert.True(Roll(game, 4, 6));
			var resources = game.Get<IResourcesModel>();
			resources.SetPlayerResources(new BKResource { Keys = resources.Keys, Energy = resources.Energy, PremiumCurrency = quest.CopGemPrice() - 1 });

			quest.PurchaseCop();
			game.RunFrames(30);

			Assert.Equal(PopupType.OutOfGems, popups.Last());
			Assert.Equal(2000, Saved().PlayerData.Resources.PremiumCurrency);
		}

		// Job 30 (as its bubble's mediator asks; the bubble isn't in the scene): the police refresh offer is charged its price and answers with the resources.
		[Fact]
		public void ThePoliceRefreshOfferIsCharged()
		{
			var game = Boot();
			var price = game.Get<ILocalPlayerPoliceModel>().PoliceRefreshOfferPrice;
			global::Police.Communication.ServerResponseBuyPoliceRefreshOffer response = null;

			game.Get<IGameServerMediatorService>().BuyPoliceRefreshOffer(price).Then(r => response = r);

			Assert.True(game.RunUntil(() => response != null, 300));
			Assert.Equal(ServerResponseStatusType.OK, response.Result);
			Assert.Equal(2000 - price, response.CurrentResources.PremiumCurrency);
			Assert.Equal(2000 - price, Saved().PlayerData.Resources.PremiumCurrency);
			Assert.NotNull(response.CopsPositions);
		}

		// Job 31: collecting jail fines adds them to the resources and clears them, here and on the server.
		[Fact]
		public void CollectingJailFinesPaysThemOut()
		{
			var game = Boot();
			var saved = Saved();
			saved.PlayerData.JailFinesReceived = new BKResource { Keys = 77 };
			var resources = game.Get<IResourcesModel>();
			var keys = resources.Keys;

			game.Get<CollectJailFineSignal>().Dispatch();

			Assert.True(game.RunUntil(() => resources.Keys == keys + 77, 300));
			Assert.True(game.Get<IPlayerModel>().JailFinesReceived.IsZero);
			Assert.True(Saved().PlayerData.JailFinesReceived.IsZero);
			Assert.Equal(keys + 77, Saved().PlayerData.Resources.Keys);
		}

		// Boots and plays the two views the own-board roll waits for: the dice animation and the pawn's move.
		static GameHarness Boot(string path = null)
		{
			var game = GameHarness.Boot(persistentDataPath: path);
			game.Get<ShowDiceThrowSignal>().AddListener(_ =>
			{
				var shown = new Promise<DiceLandData>();
				game.Get<DiceAnimationStartedSignal>().Dispatch(shown);
				shown.ReportProgress(1f);
			});
			game.Get<ShowPlayerMoveSignal>().AddListener((move, moved) => moved.Dispatch());
			return game;
		}

		// Forces the dice as the admin panel does, rolls, and tells whether the dice flow ended.
		static bool Roll(GameHarness game, params byte[] dice)
		{
			var ended = false;
			Action<List<byte>> done = _ => ended = true;
			game.Get<DiceFlowEndedSignal>().AddListener(done);
			game.Get<IAdminModel>().NextThrowDiceResult = dice;
			game.Get<RequestThrowDiceSignal>().Dispatch();
			game.RunUntil(() => ended, 2000);
			game.Get<DiceFlowEndedSignal>().RemoveListener(done);
			return ended;
		}

		// Closes a popup as its view does.
		internal static void Close(ShowPopupData popup) => ((RSG.Promise)((ClosePopupContext)popup.Context).ClosedPromise).Resolve();

		static MockServerPlayerData Saved() => MockServerPlayerData.GetPlayerData("default tester");
	}
}
