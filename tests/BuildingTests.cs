using System.Collections.Generic;
using System.Linq;
using BoardKings.Board;
using BoardKings.Board.Data;
using BoardKings.Building;
using BoardKings.Building.BuildingLoader;
using BoardKings.Building.Communication;
using BoardKings.Building.Signals;
using BoardKings.Analytics.Events.Landmarks;
using BoardKings.Analytics.Events.Layouts;
using BoardKings.Dice;
using BoardKings.Dice.Signals;
using BoardKings.Economy;
using BoardKings.GUI.Popup;
using BoardKings.GUI.Popup.Signals;
using BoardKings.LevelUp.Signals;
using BoardKings.LayoutGame;
using BoardKings.Layouts;
using BoardKings.Landmarks;
using BoardKings.Landmarks.Data;
using BoardKings.Game.Communication;
using BoardKings.Game.ServerMock.Server;
using BoardKings.Game.StartupSequence.Context;
using BoardKings.LevelUp.Communication;
using BoardKings.Player;
using BoardKings.Player.Signals;
using BoardKings.Quests.Signals;
using BoardKings.Quests;
using BoardKings.Services;
using BoardKings.Game.Configuration;
using BoardKings.GameCamera;
using BoardKings.Layouts.Definitions;
using BoardKings.LoginSettings;
using BoardKings.MissionPanel.Signals;
using BoardKings.Path.Data;
using MideRel.Configuration.Interfaces;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class BuildingTests
	{
		// Job 32: a build quest the player can pay in keys upgrades the building; the server takes the keys, the client takes its new quests.
		[Fact]
		public void UpgradingABuildingPaysTheQuestAndRaisesItsLevel()
		{
			var game = GameHarness.Boot();
			GiveKeys(game, 100000);
			var quest = game.Get<IQuestModel>().CopyBuildingUpgradeData().First(q => q.QuestType == QuestType.Regular);
			var building = game.Get<IBoardModel>().GetBuildingById(quest.BuildingIndexToUpgrade);

			Upgrade(game, quest);

			Assert.True(game.RunUntil(() => building.Level == 1));
			// The upgrade animation (a view not in the scene) tells the sequence to go on.
			game.Get<UpgradeAnimationCompleteSignal>().Dispatch();
			game.RunFrames(10);
			Assert.Equal(Quests(Saved().CurrentQuests), Quests(game.Get<IQuestModel>().CopyBuildingUpgradeData()));
			Assert.InRange(Saved().PlayerData.Resources.Keys, 100000 - quest.Price.Keys, 99999);
			Assert.Equal(1, Saved().BoardData.Buildings[quest.BuildingIndexToUpgrade].Level);
			Assert.False(game.Get<IPlayerEngagementService>().IsProcessingQuest);
		}

		// Job 32 rules: a quest the player can't pay is refused before any request; one the server doesn't know is rejected, and so is its caller's promise.
		[Fact]
		public void AnUpgradeThePlayerCantPayOrTheServerRejectsChangesNothing()
		{
			var game = GameHarness.Boot();
			var quest = game.Get<IQuestModel>().CopyBuildingUpgradeData().First(q => q.QuestType == QuestType.Regular);
			var building = game.Get<IBoardModel>().GetBuildingById(quest.BuildingIndexToUpgrade);

			Upgrade(game, quest);
			game.RunFrames(30);
			Assert.Equal(0, building.Level);
			Assert.False(game.Get<IPlayerEngagementService>().IsProcessingQuest);

			GiveKeys(game, 100000);
			Saved().CurrentQuests.RemoveAll(q => q.BuildingIndexToUpgrade == quest.BuildingIndexToUpgrade);
			var refused = new RSG.Promise();
			game.Get<RequestBuildingUpgradeSignal>().Dispatch(new BuildingUpgradeRequestContext { QuestData = quest, VisualPrice = quest.Price, CallbackPromise = refused });
			Assert.False(Settle(game, refused));
			Assert.Equal(0, building.Level);
			Assert.Equal(100000, Saved().PlayerData.Resources.Keys);
			Assert.False(game.Get<IPlayerEngagementService>().IsProcessingQuest);
		}

		// Job 32 rule: from the gem-filler level on, a player holding most of the keys price pays the rest in gems.
		[Fact]
		public void AnUpgradeShortOfKeysIsFilledWithGemsFromTheFillerLevel()
		{
			BuildingUpgradeData saved = null;
			var game = Reboot(GameHarness.Boot(), data =>
			{
				data.BoardData.PLevel = 1;
				saved = data.CurrentQuests.First(q => q.QuestType == QuestType.Regular);
				saved.DiscountedPrice = null;
				data.PlayerData.Resources.Keys = saved.Price.Keys * 9 / 10;
			});
			var quest = game.Get<IQuestModel>().CopyBuildingUpgradeData().First(q => q.BuildingIndexToUpgrade == saved.BuildingIndexToUpgrade);
			long missingKeys = quest.Price.Keys - saved.Price.Keys * 9 / 10;

			Upgrade(game, quest);

			Assert.True(game.RunUntil(() => game.Get<IBoardModel>().GetBuildingById(quest.BuildingIndexToUpgrade).Level == 1));
			Assert.Equal(0, Saved().PlayerData.Resources.Keys);
			Assert.Equal(2000 - (missingKeys + 99) / 100, Saved().PlayerData.Resources.PremiumCurrency);
		}

		// Job 32: with the town hall damaged (so no town upgrade can be offered) the server still offers build quests, and
		// the damaged town hall gets its repair quest.
		[Fact]
		public void ADamagedTownHallStillLeavesBuildQuestsAndGetsItsRepair()
		{
			var townHall = -1;
			var game = Reboot(GameHarness.Boot(), saved =>
			{
				townHall = saved.BoardData.Buildings.FindIndex(b => b.Type == BuildingType.TownHall && b.Level > 0);
				saved.BoardData.Buildings[townHall].IsDamaged = true;
				saved.CurrentQuests.Clear();
			});

			var quests = game.Get<IQuestModel>().CopyBuildingUpgradeData();
			Assert.Contains(quests, q => q.QuestType == QuestType.Regular);
			Assert.Contains(quests, q => q.QuestType == QuestType.Repair && q.BuildingIndexToUpgrade == townHall);
		}

		// Job 39 rule: a transition dice throw with no transition under way is cancelled.
		[Fact]
		public void ATransitionDiceThrowWithoutATransitionIsCancelled()
		{
			var game = GameHarness.Boot();
			ThrowDiceStatusType? status = null;
			game.Get<ThrowDiceStatusSignal>().AddListener(s => status = s);

			game.Get<RequestTransitionDiceThrowSignal>().Dispatch();

			Assert.Equal(ThrowDiceStatusType.Cancelled, status);
		}

		// Job 33: a damaged building's quick recovery starts its timer on the server, then the rebuild pays gems and restores its level.
		[Fact]
		public void AQuickRecoveryStartsItsTimerAndRebuildsTheBuilding()
		{
			var game = Reboot(GameHarness.Boot(), saved =>
			{
				saved.BoardData.Buildings[1].IsDamaged = true;
				saved.CurrentQuests.RemoveAll(q => q.BuildingIndexToUpgrade == 1);
				saved.CurrentQuests.Add(new BuildingUpgradeData { QuestType = QuestType.QuickRecovery, BuildingIndexToUpgrade = 1, QuickRecoveryTargetLevel = 2, Enabled = true });
			});
			var quest = game.Get<IQuestModel>().CopyBuildingUpgradeData().Single(q => q.QuestType == QuestType.QuickRecovery);

			ServerResponseStartQuickRecovery started = null;
			game.Get<IGameServerMediatorService>().RequestStartQuickRecoveryQuest(1).Then(r => started = r);
			Assert.True(game.RunUntil(() => started != null));
			Assert.NotNull(started.QuickRecoveryStartedTimeStamp);
			Assert.Equal(started.QuickRecoveryStartedTimeStamp, Saved().CurrentQuests.Single(q => q.QuestType == QuestType.QuickRecovery).QuickRecoveryStartedTimeStamp);

			quest.QuickRecoveryStartedTimeStamp = started.QuickRecoveryStartedTimeStamp;
			Upgrade(game, quest);
			var building = game.Get<IBoardModel>().GetBuildingById(1);
			Assert.True(game.RunUntil(() => building.Level == 2));
			Assert.False(building.IsDamaged);
			Assert.InRange(Saved().PlayerData.Resources.PremiumCurrency, 1, 1999);
			Assert.DoesNotContain(Saved().CurrentQuests, q => q.QuestType == QuestType.QuickRecovery);
		}

		// Job 33: a quick recovery not started yet (its start time stamp 0, as the quest model reads it) costs its full price.
		[Fact]
		public void AQuickRecoveryNotStartedCostsItsFullPrice()
		{
			var game = GameHarness.Boot();
			var quests = game.Get<IQuestModel>();
			var formula = game.Get<ILoginSettingsModel>().LoginSettings.BuildingFormula;
			var quest = new BuildingUpgradeData { QuestType = QuestType.QuickRecovery, QuickRecoveryTargetLevel = 2, QuickRecoveryStartedTimeStamp = 0 };
			var fullPrice = formula.QuickRecoveryBasePrice.PremiumCurrency + 2 * formula.QuickRecoveryFlatPricePerLevel.PremiumCurrency;

			Assert.True(fullPrice > 0);
			Assert.Equal(fullPrice, quests.CalculateQuickRecoveryQuestCurrentPrice(formula, quest, quests.CalculateQuickRecoveryEndTime(formula, quest)));
		}

		// Job 34: player data changes recount the quests the player can pay in keys; cleaning the quests leaves none.
		[Fact]
		public void AffordableQuestsFollowThePlayersKeysAndCleaningEmptiesThem()
		{
			var game = GameHarness.Boot();
			var model = game.Get<IQuestModel>();
			var quests = model.CopyBuildingUpgradeData();
			game.Get<PlayerDataChangedSignal>().Dispatch();
			Assert.Equal(0, model.AffordableQuestsCount);
			Assert.Equal(quests.Min(q => q.Price.Keys), model.CheapestUnaffordableQuest.Price.Keys);

			GiveKeys(game, 1000000);
			game.Get<PlayerDataChangedSignal>().Dispatch();
			Assert.Equal(quests.Length, model.AffordableQuestsCount);

			game.Get<CleanQuestsSignal>().Dispatch();
			game.Get<QuestDataChangedSignal>().Dispatch();
			Assert.Empty(model.CopyBuildingUpgradeData());
			Assert.Equal(0, model.AffordableQuestsCount);
		}

		// Job 34: a quest bubble pooled as the quest panel pools them listens for big events once while taken, and no longer once given back.
		[Fact]
		public void APooledQuestBubbleListensForBigEventsOnlyWhileTaken()
		{
			var game = GameHarness.Boot();
			var listeners = (System.Collections.IDictionary)typeof(SomethingBigHappenedService)
				.GetField("_actionTypeToEventDictionary", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
				.GetValue(game.Get<ISomethingBigHappenedService>());
			int ShopListeners() => ((System.Collections.ICollection)listeners[new KeyValuePair<SomethingBigHappenedActionType, SomethingBigHappenedType>(
				SomethingBigHappenedActionType.Opened, SomethingBigHappenedType.Shop)]).Count;
			var prefab = new GameObject("quest bubble", typeof(RectTransform));
			prefab.SetActive(false);
			EngineHost.AddPlaceholders(prefab.AddComponent<BuildingQuestView>());
			var pool = new FastPool(prefab) { NotificationType = PoolItemNotificationType.TakeAndDo };
			var parent = UnityEngine.Object.FindObjectOfType<BoardKings.Game.BKGameRoot>().transform;
			var before = ShopListeners();
			BuildingQuestView first = null;

			for (var i = 0; i < 3; i++)
			{
				var bubble = pool.FastInstantiate<BuildingQuestView>(parent);
				Assert.Same(first ??= bubble, bubble);
				Assert.Equal(before + 1, ShopListeners());
				pool.FastDestroy(bubble);
				Assert.Equal(before, ShopListeners());
			}
		}

		// Job 35: viewing a district moves the camera to that district's anchor in the current layout, each dispatch its own.
		[Fact]
		public void ViewingADistrictMovesTheCameraToItsAnchor()
		{
			var game = GameHarness.Boot();
			// The headless board has no layout data: the current layout gets two districts' camera anchors.
			string layoutId = game.Get<IBoardModel>().LayoutId;
			game.Get<IConfigurationManager>().GetConfiguration<LayoutSettingsConfiguration>().LocalLayouts = new[] { new LayoutBundleData { Id = layoutId } };
			var layout = (SO_LayoutConnections)ScriptableObject.CreateInstance(typeof(SO_LayoutConnections));
			layout.Layout = new GameObject().AddComponent<DefinitionLayout>();
			layout.Layout.Anchors = new LayoutAnchors { DistrictsCameras = new DistrictsCamerasDefinitions { Piggy = Anchor(1), Police = Anchor(2) } };
			EngineHost.AddResource($"Layouts/{layoutId}/LayoutConfig", layout);
			var moves = new List<Vector3>();
			game.Get<IGameCameraService>().MoveCameraToPosition.AddListener(m => moves.Add(m.WorldPosition));
			var exceptions = new List<string>();
			Application.logMessageReceived += (m, s, t) => { if (t == LogType.Exception) exceptions.Add(m); };

			game.Get<ShowDistrictAreaSignal>().Dispatch(DistrictType.Piggy);
			game.Get<ShowDistrictAreaSignal>().Dispatch(DistrictType.Police);
			game.RunFrames(10);

			Assert.Equal(new[] { new Vector3(1, 0, 0), new Vector3(2, 0, 0) }, moves);
			Assert.Empty(exceptions);
		}

		// Job 35: the mission panel's photo of a building whose model fails to load (none ship with the headless game) is
		// rejected, not left pending for every caller.
		[Fact]
		public void ABuildingPhotoWhoseModelFailsToLoadIsRejected()
		{
			var game = GameHarness.Boot();
			var building = game.Get<IBoardModel>().GetBuildingById(0);
			building.Level = 1;

			bool? resolved = null;
			game.Get<IBuildingPhotoBoothService>().GetSpriteForBuilding(building).Then(s => { resolved = true; }).Catch(e => { resolved = false; });

			Assert.True(game.RunUntil(() => resolved.HasValue));
			Assert.False(resolved.Value);
		}

		// Job 36: the town upgrade quest levels the town hall up, opens the level-up popup and, once it closes, offers the
		// server's perks; a login before one is picked carries the same perks, and the server applies the one picked.
		[Fact]
		public void TheTownUpgradeQuestStartsTheLevelUp()
		{
			var game = GameHarness.Boot();
			GiveKeys(game, 100000);
			var quest = game.Get<IQuestModel>().CopyBuildingUpgradeData().Single(q => q.QuestType == QuestType.CityUpgrade);
			var townHall = game.Get<IBoardModel>().GetBuildingById(quest.BuildingIndexToUpgrade);
			int level = townHall.Level;
			bool preLevelUp = false;
			UpgradePerkPopupData perks = null;
			var popups = new List<PopupType>();
			game.Get<PreLevelUpSignal>().AddListener(() => preLevelUp = true);
			game.Get<LevelUpSignal>().AddListener(c => perks = c.PerksData);
			game.Get<ShowPopupSignal>().AddListener(p => { popups.Add(p.PopupType); if (p.PopupType == PopupType.LevelUp) BoardTests.Close(p); });

			Upgrade(game, quest);

			Assert.True(game.RunUntil(() => preLevelUp && perks != null));
			Assert.Equal(level + 1, townHall.Level);
			Assert.Contains(PopupType.LevelUp, popups);
			Assert.Equal(2, perks.Perks.Count);
			var next = GameHarness.Boot(persistentDataPath: game.PersistentDataPath);
			Assert.Equal(Perks(perks), Perks(next.Get<LoginContext>().LoginResponse.UpgradePerkPopupData));
			var rolls = perks.Perks.Single(p => p.PerkType == UpgradePerkType.IncreaseRollsCapacity);
			Assert.Equal(55, Run(next, next.Get<IGameServerMediatorService>().SelectUpgradePerk(rolls.BuyToken)).MaxEnergy);
			Assert.Null(Saved().CurrentAvailablePerks);
		}

		// Job 36: after the zoom delay, the town upgrade sets the UI camera's field of view to the zoom-out value.
		[Fact]
		public void TheTownUpgradeZoomsTheUICameraOut()
		{
			var game = GameHarness.Boot();
			var camera = new GameObject(GUICamera.CAMERA_OBJECT_NAME).AddComponent<Camera>();
			camera.fieldOfView = 40f;
			GiveKeys(game, 100000);
			var quest = game.Get<IQuestModel>().CopyBuildingUpgradeData().Single(q => q.QuestType == QuestType.CityUpgrade);
			game.Get<ShowPopupSignal>().AddListener(p => { if (p.PopupType == PopupType.LevelUp) BoardTests.Close(p); });

			Upgrade(game, quest);

			Assert.True(game.RunUntil(() => camera.fieldOfView == GUICamera.ZOOM_OUT_VALUE));
		}

		// Jobs 36/37 (server part; the perk command needs building positions from layout data the headless board lacks):
		// a rolls perk raises max energy and levels the airport, an expansion perk grows the board, a used offer is refused.
		[Fact]
		public void SelectingAnUpgradePerkAppliesItOnceOnTheServer()
		{
			var game = GameHarness.Boot();
			var server = game.Get<IGameServerMediatorService>();
			int tiles = Saved().BoardData.Tiles.Count;
			int airport = Saved().BoardData.Buildings.FindIndex(b => b.Type == BuildingType.Airport);
			int airportLevel = Saved().BoardData.Buildings[airport].Level;

			Saved().CurrentAvailablePerks = MockPerkPopupDataGenerator.GeneratePerksData(1, new List<UpgradePerkType> { UpgradePerkType.IncreaseRollsCapacity });
			var rolls = Run(game, server.SelectUpgradePerk("0"));
			Assert.Equal(ServerResponseStatusType.OK, rolls.Result);
			Assert.Equal(55, rolls.MaxEnergy);
			Assert.Equal(airport, rolls.UpgradedBuildingIndex);
			Assert.Equal(airportLevel + 1, Saved().BoardData.Buildings[airport].Level);
			Assert.Equal(ServerResponseStatusType.UnsyncedData, Run(game, server.SelectUpgradePerk("0")).Result);

			// The square board has no expansion; the Batel layout expands into City1.
			Saved().SetBoardData(TempServerMockBoardData.GenerateBoardData("Batel", false));
			tiles = Saved().BoardData.Tiles.Count;
			Saved().CurrentAvailablePerks = MockPerkPopupDataGenerator.GeneratePerksData(1, new List<UpgradePerkType> { UpgradePerkType.Expansion });
			var expansion = Run(game, server.SelectUpgradePerk("0"));
			Assert.True(expansion.BoardExpansionState.Tiles.Count > tiles);
			Assert.Equal("City1", Saved().BoardData.LayoutId);
		}

		// Job 42: a landmark is bought with gems, placed on a building and removed for the revert price.
		[Fact]
		public void ALandmarkIsBoughtPlacedAndRemoved()
		{
			var game = GameHarness.Boot();
			var landmarks = game.Get<ILandmarkService>();
			var building = game.Get<IBoardModel>().BoardData.Buildings[1];

			Assert.True(Settle(game, landmarks.BuyLandmark(1)));
			Assert.True(landmarks.GetLandmarkData(1).IsOwned);
			Assert.Equal(1900, game.Get<IResourcesModel>().PremiumCurrency);
			Assert.Contains(1, Saved().PlayerMetaData.AvailableLandmarks);

			Assert.True(Settle(game, landmarks.PlaceLandmark(1, 1)));
			Assert.True(landmarks.GetLandmarkData(1).IsPlaced);
			Assert.Equal(1, building.LandmarkId);
			Assert.Equal(1, Saved().BoardData.Buildings[1].LandmarkId);

			Assert.True(Settle(game, landmarks.RemoveLandmark(1, 1, BKAnalyticsLandmarkRemoveTriggerType.LandmarkMenu)));
			Assert.False(landmarks.GetLandmarkData(1).IsPlaced);
			Assert.Null(building.LandmarkId);
			Assert.Null(Saved().BoardData.Buildings[1].LandmarkId);
			Assert.Equal(1890, game.Get<IResourcesModel>().PremiumCurrency);
		}

		// Job 42 rules: a landmark the player can't pay, one not owned, and one not placed are refused and change nothing.
		[Fact]
		public void LandmarkActionsTheServerRefusesChangeNothing()
		{
			var game = GameHarness.Boot();
			var landmarks = game.Get<ILandmarkService>();
			Saved().PlayerData.Resources.PremiumCurrency = 50;

			Assert.False(Settle(game, landmarks.BuyLandmark(1)));
			Assert.False(landmarks.GetLandmarkData(1).IsOwned);
			Assert.False(Settle(game, landmarks.PlaceLandmark(1, 1)));
			Assert.Null(game.Get<IBoardModel>().BoardData.Buildings[1].LandmarkId);
			Assert.False(Settle(game, landmarks.RemoveLandmark(1, 1, BKAnalyticsLandmarkRemoveTriggerType.LandmarkMenu)));
			Assert.False(Settle(game, landmarks.BuyLandmark(99)));
			Assert.Equal(50, Saved().PlayerData.Resources.PremiumCurrency);
			Assert.False(game.Get<IPlayerEngagementService>().IsPlayerEngaged);
		}

		// Job 42: a landmark's model whose bundles aren't there is rejected; asked again once they are, it loads.
		[Fact]
		public void ALandmarkModelThatFailedToLoadLoadsWhenAskedAgain()
		{
			string bundles = System.IO.Directory.CreateTempSubdirectory("landmarks").FullName;
			var game = GameHarness.Boot(setup: () => EngineHost.AddResource("Configuration/BuildingLoaderAssetBundleConfiguration",
				new TextAsset($"{{ \"AssetBundleBaseUrl\": \"{bundles}\" }}")));
			game.Get<IConfigurationManager>().GetConfiguration<LandmarkSettingsConfiguration>().RemoteLandmarks =
				new[] { new LandmarkBundleData { Id = 1, AssetBundleName = "Landmark_Tower", Version = 1 } };
			var provider = game.Get<IBuildingResourceProvider>();

			Assert.False(Settle(game, provider.GetLandmark(1)));

			string root = System.IO.Path.Combine(bundles, Application.platform.ToString(), "Landmarks");
			System.IO.Directory.CreateDirectory(System.IO.Path.Combine(root, "landmarks_common"));
			System.IO.Directory.CreateDirectory(System.IO.Path.Combine(root, "landmark_tower"));
			System.IO.File.WriteAllText(System.IO.Path.Combine(root, "landmark_tower", "landmark_tower.prefab"), "");
			ILoadedBuilding landmark = null;
			Assert.True(Settle(game, provider.GetLandmark(1).Then(l => { landmark = l; })));
			Assert.Equal("landmark_tower(Clone)", landmark.GameObject.name);
			Assert.False(landmark.GameObject.activeSelf);
		}

		// Job 43: a placed landmark's produce is collected: the server pays its keys and both sides restart its timer.
		[Fact]
		public void CollectingALandmarkRewardPaysItAndRestartsItsTimer()
		{
			var game = GameHarness.Boot();
			var landmarks = game.Get<ILandmarkService>();
			Assert.True(Settle(game, landmarks.BuyLandmark(1)));
			Assert.True(Settle(game, landmarks.PlaceLandmark(1, 1)));
			long keys = Saved().PlayerData.Resources.Keys;

			Assert.True(Settle(game, landmarks.CollectLandmarkReward(1)));
			Assert.Equal(keys + 500, Saved().PlayerData.Resources.Keys);
			Assert.Equal(keys + 500, game.Get<IResourcesModel>().Keys);
			Assert.NotNull(landmarks.GetLandmarkData(1).Data.NextCollectionUnixTimestamp);
			Assert.False(Settle(game, landmarks.CollectLandmarkReward(2)));
		}

		// Job 38: the layout quest's missing items are bought with gems (refused while the gems don't reach its price),
		// then the move to the next layout puts the player on the transition board.
		[Fact]
		public void ALayoutQuestBuysItsItemsAndMovesToTheNextLayout()
		{
			var game = Reboot(GameHarness.Boot(), saved =>
			{
				saved.CurrentQuests.Add(new BuildingUpgradeData
					{ QuestType = QuestType.NewLayout, QuestItemsRequired = 6, QuestItemsBalance = 2, Price = new BKResource { PremiumCurrency = 300 }, Enabled = true });
				// The mayor's cutscene (it needs the layout's anchors, which the headless board lacks) was seen before.
				MideRel.SaveManger.LanviTor.SaveBool("LayoutQuestCutsceneWasSeen", true, true);
			});
			var layoutQuests = game.Get<ILayoutQuestService>();
			Assert.True(layoutQuests.LayoutQuestEnabled);

			Saved().PlayerData.Resources.PremiumCurrency = 299;
			Run(game, layoutQuests.RequestBuyQuestItems());
			Assert.Equal(2, layoutQuests.LayoutQuest.QuestItemsBalance);
			Assert.Equal(299, game.Get<IResourcesModel>().PremiumCurrency);

			Saved().PlayerData.Resources.PremiumCurrency = 2000;
			Run(game, layoutQuests.RequestBuyQuestItems());
			Assert.Equal(6, layoutQuests.LayoutQuest.QuestItemsBalance);
			Assert.Equal(1700, game.Get<IResourcesModel>().PremiumCurrency);

			// Server part: the client's answer handling needs building positions from layout data the headless board lacks.
			layoutQuests.RequestLayoutTransition(BKAnalyticsEventLayoutMoved.LayoutMovedSourceType.Quest_Panel);
			Assert.True(game.RunUntil(() => Saved().BoardData.LayoutId == "Batel"));
			Assert.Equal(0, Saved().PlayerData.CurrentTile);
		}

		// Job 38: a layout quest request that the server answers only after its 20 s time-out is rejected, not left pending.
		[Fact]
		public void ALayoutQuestRequestThatTimesOutIsRejected()
		{
			var game = Reboot(GameHarness.Boot(), saved =>
			{
				saved.CurrentQuests.Add(new BuildingUpgradeData
					{ QuestType = QuestType.NewLayout, QuestItemsRequired = 6, QuestItemsBalance = 2, Price = new BKResource { PremiumCurrency = 300 }, Enabled = true });
				MideRel.SaveManger.LanviTor.SaveBool("LayoutQuestCutsceneWasSeen", true, true);
			});
			var layoutQuests = game.Get<ILayoutQuestService>();
			Assert.True(game.RunUntil(() => !game.Get<IGameServerMediatorService>().HasRequestsInQueue));
			game.Get<IConfigurationManager>().GetConfiguration<BoardKings.Tutorial.MockConfiguration>().MockServerResponseDelay = 30;

			Assert.False(Settle(game, layoutQuests.RequestBuyQuestItems()));
			Assert.False(Settle(game, layoutQuests.RequestLayoutTransition(BKAnalyticsEventLayoutMoved.LayoutMovedSourceType.Quest_Panel)));
		}

		// Job 40 (server part; the mini-game's values and views aren't in the headless scene): a hit near the mark scores
		// high, a miss low, and reaching the end points completes the game and pays its prize.
		[Fact]
		public void LayoutMiniGameHitsScoreAndTheLastOnePaysThePrize()
		{
			var game = GameHarness.Boot();
			var server = game.Get<IGameServerMediatorService>();
			long keys = Saved().PlayerData.Resources.Keys;

			var miss = Run(game, server.RequestLayoutGameOperation(LayoutGameType.HitOrMiss, null, 0f));
			Assert.False(miss.IsHigh);
			Assert.Equal(10, miss.Progression.CurrentPoints);
			Run(game, server.RequestLayoutGameOperation(LayoutGameType.HitOrMiss, null, 0.5f));
			var hit = Run(game, server.RequestLayoutGameOperation(LayoutGameType.HitOrMiss, null, 0.6f));
			Assert.True(hit.IsHigh);
			Assert.False(hit.LayoutGameCompleted);
			Assert.Equal(keys, Saved().PlayerData.Resources.Keys);

			var last = Run(game, server.RequestLayoutGameOperation(LayoutGameType.HitOrMiss, null, 0.4f));
			Assert.True(last.LayoutGameCompleted);
			Assert.Equal(100, last.Progression.CurrentPoints);
			Assert.Equal(keys + 1000, Saved().PlayerData.Resources.Keys);
		}

		static CameraDefinition Anchor(float x)
		{
			var point = new GameObject().transform;
			point.position = new Vector3(x, 0, 0);
			return new CameraDefinition { CameraPoint = point };
		}

		static void Upgrade(GameHarness game, BaseQuestData quest)
		{
			game.Get<RequestBuildingUpgradeSignal>().Dispatch(new BuildingUpgradeRequestContext { QuestData = quest, VisualPrice = quest.Price });
		}

		static string Quests(System.Collections.Generic.IEnumerable<BuildingUpgradeData> quests) =>
			string.Join(",", quests.OrderBy(q => q.BuildingIndexToUpgrade).Select(q => $"{q.QuestType}{q.BuildingIndexToUpgrade}:{q.Price.Keys}"));

		// Changes the player the mock server saved, then starts the game again on the same device.
		static GameHarness Reboot(GameHarness game, System.Action<MockServerPlayerData> change)
		{
			change(Saved());
			Saved().SavePlayerData();
			return GameHarness.Boot(persistentDataPath: game.PersistentDataPath);
		}

		static T Run<T>(GameHarness game, RSG.IPromise<T> promise)
		{
			T result = default;
			promise.Then(r => result = r);
			Assert.True(game.RunUntil(() => result != null));
			return result;
		}

		// Runs until the promise settles; true when it resolved.
		static bool Settle(GameHarness game, RSG.IPromise promise)
		{
			bool? resolved = null;
			promise.Then(() => { resolved = true; }).Catch(e => { resolved = false; });
			Assert.True(game.RunUntil(() => resolved.HasValue));
			return resolved.Value;
		}

		static string Perks(UpgradePerkPopupData perks) => string.Join(",", perks.Perks.Select(p => $"{p.BuyToken}:{p.PerkType}:{p.Amount}"));

		static MockServerPlayerData Saved() => MockServerPlayerData.GetPlayerData("default tester");

		// Gives the player keys on the server and in the client, as a purchase would.
		static void GiveKeys(GameHarness game, long keys)
		{
			var saved = Saved();
			saved.PlayerData.Resources.Keys = keys;
			saved.SavePlayerData();
			game.Get<IResourcesModel>().SetPlayerResources(saved.PlayerData.Resources);
		}
	}
}
