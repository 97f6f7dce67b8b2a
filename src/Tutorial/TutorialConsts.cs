/*
 * Fixed data and factories for a scripted tutorial: fake player ids, tile indices, resource
 * amounts, baked opponent players and building quests. The board factories build mock boards
 * through TempServerMockBoardData, then set building levels, landmarks and a cop tile. The
 * distribution factories build their own board, lay mingle tiles over it with a time-based seed,
 * force some tiles to fixed types at fixed indices, and only then let ApplyMingleBonus price
 * Damage, Occupy and Destroy tiles from login settings. The quest factories return a new object on
 * each call, while the static arrays and resources are shared by every caller.
 */
using System;
using System.Collections.Generic;
using BoardKings.Board.Data;
using BoardKings.Building;
using BoardKings.Cards;
using BoardKings.Economy;
using BoardKings.LoginSettings;
using BoardKings.Mingleboard;
using BoardKings.Mingleboard.Data;
using BoardKings.Player;
using BoardKings.Police;
using BoardKings.Game.ServerMock;
using UnityEngine;
using MideRel.Extensions;

namespace BoardKings.Tutorial
{
	public class TutorialConsts
	{
		public TutorialConsts () {
		}

		/// <summary>
		/// Same value as the building index 15 that FirstTutorialQuest and FakeFixBuildingUpgrade
		/// write as a literal.
		/// </summary>
		public const int FIRST_BUILDING_INDEX = 15;
		public const int FIRST_COP_TILE_INDEX = 9;
		/// <summary>
		/// Byte copy of FIRST_COP_TILE_INDEX (9); the implicit constant conversion compiles only
		/// because 9 fits in a byte.
		/// </summary>
		public const byte CopPosition = FIRST_COP_TILE_INDEX;

		public const string FIRST_VISITOR_PLAYER_ID = "TutorialFakeId-1";
		public const string FIRST_VISIT_OWNER_PLAYER_ID = "TutorialFakeId-2";
		/// <summary>
		/// Board id that FirstVisitBoard passes to TempServerMockBoardData.GenerateBoardData.
		/// </summary>
		public const string FIRST_VISIT_OWNER_BOARD_ID = "16TilesSquare";

		/// <summary>
		/// The cop index points into FirstVisitBoard's Tiles, and the other three point into the
		/// distribution list; each must be below its list's length or the indexer throws.
		/// </summary>
		public const int FIRST_VISIT_COP_TILE_INDEX = 1;
		public const int FIRST_VISIT_OCCUPY_TILE_INDEX = 15;
		public const int FIRST_VISIT_DAMAGE_TILE_INDEX = 5;
		public const int FIRST_VISIT_CURRENCY_TILE_INDEX = 9;

		public const string SECOND_VISITOR_PLAYER_ID = "TutorialFakeId-3";
		public const int FIRST_ROLLS_TO_UNLOCK_STEAL = 3;

		/// <summary>
		/// The cop index points into SecondVisitBoard's Tiles; the damage and currency indices
		/// point into the distribution list, which therefore needs at least 35 entries.
		/// </summary>
		public const int SECOND_VISIT_COP_TILE_INDEX = 8;
		public const int SECOND_VISIT_DAMAGE_TILE_INDEX = 28;
		public const int SECOND_VISIT_CURRENCY_TILE_INDEX = 34;
		public const int SECOND_VISIT_BOARD_THEME = 1;

		public const string SECOND_VISIT_OWNER_PLAYER_ID = "TutorialFakeId-4";
		public const string SECOND_VISIT_OWNER_BOARD_ID = "Batel_01";

		public const string FIRST_STEAL_VICTIM_PLAYER_ID = "TutorialFakeId-5";
		public const string SECOND_STEAL_VICTIM_PLAYER_ID = "TutorialFakeId-6";
		public const int SCORE_TO_ADD_POPULATION = 5;

		/// <summary>
		/// Maps building index to landmark id. SecondVisitBoard looks up each loop index, so
		/// building 32 gets landmark 7, 25 gets 5 and 17 gets 2, and every other building keeps its
		/// generated landmark.
		/// </summary>
		public static readonly Dictionary<int, int> SecondVisitLandmarks = new Dictionary<int, int>() {
            {32, 7},
            {25, 5},
            {17, 2}
        } 
		;
		public static readonly BKResource InitialResources = new BKResource() { Energy = 19 };

		public static readonly BKResource PiggyBankMiniGameResult = new BKResource() { Keys = 500 };
		public static readonly BKResource StealResources = new BKResource() { Keys = 1500 };

		/// <summary>
		/// TutorialModel registers these by PublicPlayerId, so the ids must be distinct or a later
		/// entry replaces an earlier one; it also writes names and image ids straight onto these
		/// shared instances.
		/// </summary>
		public static readonly MinglePlayer[] TutorialBakedPlayers =
		{
			new MinglePlayer()
			{
				Score = 50, 
				Resources = new BKResource() { Keys = 1500 },
				PublicPlayerId = FIRST_VISITOR_PLAYER_ID,
				AvatarSize = 1
			}, 
			new MinglePlayer()
			{
				Score = 150,
				Resources = new BKResource() { Keys = 4000 },
				PublicPlayerId = FIRST_VISIT_OWNER_PLAYER_ID,
				AvatarSize = 1
			}, 
			new MinglePlayer()
			{
				Score = 150,
				Resources = new BKResource() { Keys = 1500 },
				PublicPlayerId = SECOND_VISITOR_PLAYER_ID,
				AvatarSize = 1
			}, 
			new MinglePlayer()
			{
				Score = 150,
				Resources = new BKResource() { Keys = 500 },
				PublicPlayerId = FIRST_STEAL_VICTIM_PLAYER_ID,
				AvatarSize = 1
			}, 
			new MinglePlayer()
			{
				Score = 150,
				Resources = new BKResource() { Keys = 130 },
				PublicPlayerId = SECOND_STEAL_VICTIM_PLAYER_ID,
				AvatarSize = 1
			} 
		};

		public static readonly CardData EnergyCardData = new CardData()
		{
			GainedResources = new BKResource() { Energy = 10 },
			Type = CardType.Energy,
		};

		private static readonly BKResource FirstQuestPriceCash = new BKResource() { Cash = 390 };
		private static readonly BKResource FirstQuestPriceNoCash = new BKResource() { Keys = 1350 };
		private static readonly BKResource PoliceBuildQuestPriceCash = new BKResource() { Cash = 290 };
		private static readonly BKResource PoliceBuildQuestPriceNoCash = new BKResource() { Keys = 790 };
		private static readonly BKResource TrainBuildQuestPriceCash = new BKResource() { Cash = 400 };
		private static readonly BKResource TrainBuildQuestPriceNoCash = new BKResource() { Keys = 1550 };
		private static readonly BKResource TownHallBuildQuestPriceCash = new BKResource() { Cash = 1000 };
		private static readonly BKResource TownHallBuildQuestPriceNoCash = new BKResource() { Keys = 1750 };
		private static readonly BKResource TownHallExpandQuestPriceCash = new BKResource() { Keys = 25 };
		private static readonly BKResource TownHallExpandQuestPriceNoCash = new BKResource() { Keys = 4300 };
		private static readonly BKResource FixQuestPriceCash = new BKResource() { Cash = 150 };
		private static readonly BKResource FixQuestPriceNoCash = new BKResource() { Keys = 250 };

		/// <summary>
		/// Regular quest on building 15. A new object is built per call, so a caller can change its
		/// State without affecting later calls.
		/// </summary>
		public static BuildingUpgradeData FirstTutorialQuest()
		{
			return new BuildingUpgradeData()
			{
				BuildingIndexToUpgrade = 15,
				Price = FirstQuestPriceNoCash,
				QuestType = QuestType.Regular,
				State = QuestState.Available
			};
		}

		/// <summary>
		/// Dependency quest on building 4, priced with the key-only variant.
		/// </summary>
		public static BuildingUpgradeData PoliceBuildQuest()
		{
			return new BuildingUpgradeData()
			{
				BuildingIndexToUpgrade = 4,
				Price = PoliceBuildQuestPriceNoCash,
				QuestType = QuestType.Dependency,
				State = QuestState.Available,
			};
		}

		public static BuildingUpgradeData TrainBuildQuest()
		{
			return new BuildingUpgradeData()
			{
				BuildingIndexToUpgrade = 12,
				Price = TrainBuildQuestPriceNoCash,
				QuestType = QuestType.Dependency,
				State = QuestState.Available
			};
		}

		/// <summary>
		/// This quest and TownHallExpansionQuest both target building 0 and differ only in Price.
		/// </summary>
		public static BuildingUpgradeData TownHallBuildQuest()
		{
			return new BuildingUpgradeData()
			{
				BuildingIndexToUpgrade = 0,
				Price = TownHallBuildQuestPriceNoCash,
				QuestType = QuestType.Dependency,
				State = QuestState.Available

			};
		}

		public static BuildingUpgradeData TownHallExpansionQuest()
		{
			return new BuildingUpgradeData()
			{
				BuildingIndexToUpgrade = 0,
				Price = TownHallExpandQuestPriceNoCash,
				QuestType = QuestType.Dependency,
				State = QuestState.Available
			};
		}

		/// <summary>
		/// Repair quest on building 15, the same building that FirstTutorialQuest upgrades.
		/// </summary>
		public static BuildingUpgradeData FakeFixBuildingUpgrade()
		{
			return new BuildingUpgradeData()
			{
				BuildingIndexToUpgrade = 15,
				Price = FixQuestPriceNoCash,
				QuestType = QuestType.Repair,
				State = QuestState.Available
			};
		}

		public static BoardData FirstVisitBoard()
		{
			// Generate a 16 Tiles Square board
			var data = TempServerMockBoardData.GenerateBoardData(FIRST_VISIT_OWNER_BOARD_ID, false);

			// Dependencies and the piggy bank are set to level 1, and houses get a level from
			// UnityEngine.Random.Range; all other types keep their generated level.
			foreach (var building in data.Buildings) {
				if (BuildingUtils.IsDependency(building.Type) || building.Type == BuildingType.PiggyBank) {
					building.Level = 1;
				}
				else if (BuildingUtils.IsHouse(building.Type)) {
					building.Level = (byte)UnityEngine.Random.Range(1, 2);
				}
			}

			// Places a regular cop on tile 1 of this board.
			data.Tiles[FIRST_VISIT_COP_TILE_INDEX].HasCop = true;
			data.Tiles[FIRST_VISIT_COP_TILE_INDEX].CopType = CopType.RegularCop;
			return data;
		}

		/// <summary>
		/// Builds a fresh FirstVisitBoard rather than reusing one the caller may hold, so bonuses
		/// are judged against this board's buildings. The seed is DateTime.Now.Ticks truncated to
		/// int, so the tiles that are not forced vary between calls.
		/// </summary>
		public static List<RemotePathTileData> FirstVisitDistribution()
		{
			var settings = Game.ServerMock.Server.MockLoginSettings.GetDefaultLoginSettings();
			var boardData = FirstVisitBoard();
			var distribution = MingleBoardUtils.DistributeMingleTiles(boardData, (int)DateTime.Now.Ticks, settings);

			// Assign occupy tile
			distribution[FIRST_VISIT_OCCUPY_TILE_INDEX].Type = MingleTileType.Occupy;

			// Assign damage tile
			distribution[FIRST_VISIT_DAMAGE_TILE_INDEX].Type = MingleTileType.Damage;

			// Assign Currency
			distribution[FIRST_VISIT_CURRENCY_TILE_INDEX].Type = MingleTileType.Key;

			// Must run after the forced assignments, because the bonus is chosen by tile type.
			// Forced Occupy at 15 gets the damage bonus, forced Damage at 5 gets the damage or
			// destroy bonus depending on its building, and the Key tile at 9 keeps its distributed
			// resources.
			ApplyMingleBonus(boardData, settings, distribution);
			return distribution;
		}

		/// <summary>
		/// Reads the tutorial login settings, unlike the distributions, which use the default ones,
		/// and scales StartingJailFine by JailFineReceivePercent.
		/// </summary>
		public static BKResource GetSecondVisitorJailFine()
		{
			var settings = Game.ServerMock.Server.MockLoginSettings.GetTutorialLoginSettings();
			return settings.StartingJailFine * settings.JailFineReceivePercent;
		}

		public static BoardData SecondVisitBoard()
		{
			var data = TempServerMockBoardData.GenerateBoardData(SECOND_VISIT_OWNER_BOARD_ID, false);
			for (int i = 0; i < data.Buildings.Count; i++)
			{
				var building = data.Buildings[i];
				// TownHall is tested first, so it gets level 3 even if IsDependency or IsSpecial
				// would also match it.
				if (building.Type == BuildingType.TownHall) {
					building.Level = 3;
				}
				else if (BuildingUtils.IsDependency(building.Type) ||
				         BuildingUtils.IsSpecial(building.Type)) {
					building.Level = 1;
				}
				else if (BuildingUtils.IsHouse(building.Type)) {
					building.Level = 2;
				}

				// i is the building's position in data.Buildings, which is the key
				// SecondVisitLandmarks uses.
				if (SecondVisitLandmarks.ContainsKey(i)) {
					building.LandmarkId = SecondVisitLandmarks[i];
				}
			}
			// Applies board theme 1 and places a regular cop on tile 8.
			data.Skin = SECOND_VISIT_BOARD_THEME;
			data.Tiles[SECOND_VISIT_COP_TILE_INDEX].HasCop = true;
			data.Tiles[SECOND_VISIT_COP_TILE_INDEX].CopType = CopType.RegularCop;
			return data;
		}

		public static List<RemotePathTileData> SecondVisitDistribution()
		{
			var settings = Game.ServerMock.Server.MockLoginSettings.GetDefaultLoginSettings();
			var boardData = SecondVisitBoard();
			// Uses the same time-derived seed as the first visit, so tile layout differs per call
			// apart from the forced and converted tiles.
			var distribution = MingleBoardUtils.DistributeMingleTiles(boardData, (int)DateTime.Now.Ticks, settings);

			// Force key distribution if destroy
			foreach (var tile in distribution)
			{
				// Every Destroy tile becomes Key before anything is forced, so the result holds no
				// Destroy tiles and ApplyMingleBonus's Destroy case never runs for this board.
				if (tile.Type == MingleTileType.Destroy) {
					tile.Type = MingleTileType.Key;
				}
			}

			// Assign damage tile
			distribution[SECOND_VISIT_DAMAGE_TILE_INDEX].Type = MingleTileType.Damage;

			// Assign Currency
			distribution[SECOND_VISIT_CURRENCY_TILE_INDEX].Type = MingleTileType.Key;

			// Runs after the forced Damage at 28, so that tile is priced from its linked
			// building's damage state.
			ApplyMingleBonus(boardData, settings, distribution);
			return distribution;
		}

		/// <summary>
		/// Sets BaseResources only on Damage, Occupy and Destroy tiles; Key and other types keep
		/// what DistributeMingleTiles gave them.
		/// </summary>
		private static void ApplyMingleBonus(BoardData boardData, LoginSettingsData settings, List<RemotePathTileData> currentDistribution)
		{
			foreach (var remoteTile in currentDistribution) {
				switch (remoteTile.Type) {
				case MingleTileType.Damage:
					var building = boardData.Buildings[remoteTile.LinkedBuildingIndex];
					// A Damage tile linked to a building that is already IsDamaged pays
					// DestroyBuildingBonus, and otherwise it pays DamageBuildingBonus.
					remoteTile.BaseResources = building.IsDamaged ? settings.DestroyBuildingBonus : settings.DamageBuildingBonus;
					break;
				case MingleTileType.Occupy:
					// Occupy tiles pay the same amount as damaging an undamaged building.
					remoteTile.BaseResources = settings.DamageBuildingBonus;
					break;
				case MingleTileType.Destroy:
					remoteTile.BaseResources = settings.DestroyBuildingBonus;
					break;
				}
			}
		}
	}
}
