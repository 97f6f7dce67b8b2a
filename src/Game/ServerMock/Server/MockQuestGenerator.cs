/*
 * Tops up a mock player's quest list from the buildings on their board. GetPossibleBuildingQuests
 * first sorts buildings into repair, expansion, regular and city upgrade candidates, and drops the
 * old quest of each damaged building. The main method then adds regular and city quests up to the
 * cap. Finally it appends repair and expansion quests from the same candidate lists.
 * SimulateBuildingPrices derives prices from a simulated session of board moves.
 */
using System.Collections.Generic;
using System.Linq;
using BoardKings.Building;
using BoardKings.Economy;
using BoardKings.Game.RemoteConfiguration;
using MideRel.Extensions;
using UnityEngine;

namespace BoardKings.Game.ServerMock.Server
{
	public static class MockQuestGenerator
	{
		private const int DEPENDENCY_QUEST_PRICE_RATIO = 4;
		private const float REPAIR_QUEST_RATIO = 0.3f; //every X sessions, the users will have a damaged building (and thus a repair quest)
		/// <summary>
		/// Caps only regular and city upgrade quests; repair and expansion quests are appended
		/// after that loop, so the list can grow past this.
		/// </summary>
		private const int MAX_QUEST_COUNT = 5;
		

		public static void CreateMockQuestForMockPlayer(MockServerPlayerData playerData)
		{
			if (playerData.CurrentQuests == null)
			{
				playerData.CurrentQuests = new List<BuildingUpgradeData>(MAX_QUEST_COUNT);
			}

			var possibleBuildingQuests = GetPossibleBuildingQuests(playerData);

			// With 3 current quests this creates up to 2; with 7 it clamps to 0 instead of going
			// negative.
			int questsToCreate = Mathf.Max(0, MAX_QUEST_COUNT - playerData.CurrentQuests.Count);

			//generate quests and remove duplications
			for (int i = 0; i < questsToCreate; i++)
			{
				// Only the first pass can pick a city quest, and only when none exists yet and a
				// town hall candidate remains, so one call adds at most one.
				bool isCityQuest = (playerData.CurrentQuests.FirstOrDefault(data => data.QuestType == QuestType.CityUpgrade) == null) && i == 0
				                   && possibleBuildingQuests[QuestType.CityUpgrade].Count > 0;
				var building = isCityQuest ? possibleBuildingQuests[QuestType.CityUpgrade].PopFirst() : possibleBuildingQuests[QuestType.Regular].PopRandom();
				// A null pick ends the loop before the cap is reached.
				if (building == null)
				{
					break; //no more building to create quests for
				}

				var questType = QuestType.Regular;
				if (isCityQuest)
				{
					questType = QuestType.CityUpgrade;
				}

				// Unity's integer Random.Range excludes its upper bound, so keys fall in 10000 to
				// 49999 and gems in 10 to 299.
				var price = new BKResource
				{
					Keys = UnityEngine.Random.Range(10000, 50000),
				};

				BKResource fullGemPrice = new BKResource()
				{
					PremiumCurrency = UnityEngine.Random.Range(10, 300)
				};

				var questData = new BuildingUpgradeData
				{
					BuildingIndexToUpgrade = (byte)playerData.BoardData.Buildings.IndexOf(building),
					Price = price,
					FullGemPrice = fullGemPrice,
					DiscountedPrice = price / 2,
					QuestType = questType,
					State = QuestState.Available
				};
				playerData.CurrentQuests.Add(questData);
			}

			//new repair quests (don't remove dependency constrain)
			UpdateRepairQuests(playerData, possibleBuildingQuests[QuestType.Repair]);

			//new expansion quests
			UpdateExpansionQuests(playerData, possibleBuildingQuests[QuestType.QuickExpansion]);
			
		}

		private static Dictionary<QuestType, List<BuildingData>> GetPossibleBuildingQuests(MockServerPlayerData playerData)
		{
			//collect all possible buildings by quest type
			var possibilitiesByQuestType = new Dictionary<QuestType, List<BuildingData>>();
			possibilitiesByQuestType.Add(QuestType.Regular, new List<BuildingData>());
			possibilitiesByQuestType.Add(QuestType.CityUpgrade, new List<BuildingData>());
			possibilitiesByQuestType.Add(QuestType.Repair, new List<BuildingData>());
			possibilitiesByQuestType.Add(QuestType.QuickExpansion, new List<BuildingData>());

			for (int i = 0; i < playerData.BoardData.Buildings.Count; i++)
			{
				var buildingOnBoard = playerData.BoardData.Buildings[i];

				// Branches are tested in order, so a damaged building above level 0 is only a
				// repair candidate. A level 0 building becomes an expansion candidate before any
				// house or town hall check.
				if (buildingOnBoard.IsDamaged && buildingOnBoard.Level > 0)
				{
					possibilitiesByQuestType[QuestType.Repair].Add(buildingOnBoard);
					// The damaged building's previous quest, of any type, is removed here;
					// UpdateRepairQuests adds a fresh repair quest for it later in the same call.
					RemoveRegularQuest(playerData, i);
				}
				else if (buildingOnBoard.Level == 0 && playerData.HasExpansionQuests
				         && playerData.CurrentQuests.FirstOrDefault(x => x.BuildingIndexToUpgrade == i) == null)
				{
					// Expansion candidates are collected only while HasExpansionQuests is set;
					// after it is cleared, level 0 buildings fall through to the house and town
					// hall checks.
					possibilitiesByQuestType[QuestType.QuickExpansion].Add(buildingOnBoard);
				}
				else if (buildingOnBoard.Level < 10 && buildingOnBoard.Type.IsHouse()
				         && playerData.CurrentQuests.FirstOrDefault(x => x.BuildingIndexToUpgrade == i) == null)
				{
					possibilitiesByQuestType[QuestType.Regular].Add(buildingOnBoard);
				}
				else if (buildingOnBoard.Type == BuildingType.TownHall
				         && playerData.CurrentQuests.FirstOrDefault(x => x.BuildingIndexToUpgrade == i) == null)
				{
					possibilitiesByQuestType[QuestType.CityUpgrade].Add(buildingOnBoard);
				}
			}

			return possibilitiesByQuestType;
		}

		private static void RemoveRegularQuest(MockServerPlayerData playerData, int i)
		{
			// Removes the first quest for building i, whatever its type, and does nothing if there
			// is none.
			BuildingUpgradeData data = playerData.CurrentQuests.FirstOrDefault(x => x.BuildingIndexToUpgrade == i);
			if (data != null)
			{
				playerData.CurrentQuests.Remove(data);
			}
		}

		private static void UpdateRepairQuests(MockServerPlayerData playerData, List<BuildingData> damagedBuildings)
		{
			for (int i = 0; i < damagedBuildings.Count; i++)
			{
				var buildingOnBoard = damagedBuildings[i];

				// Every damaged building collected as a repair candidate gets a repair
				// quest.
				if (buildingOnBoard.IsDamaged)
				{
					var price = new BKResource
					{
						Keys = UnityEngine.Random.Range(10000, 50000)
					};

					BKResource fullGemPrice = new BKResource()
					{
						PremiumCurrency = UnityEngine.Random.Range(10, 300)
					};

					// Repair quests get a full and gem price but, unlike regular and city quests,
					// no discounted price.
					var questData = new BuildingUpgradeData
					{
						BuildingIndexToUpgrade = (byte)playerData.BoardData.Buildings.IndexOf(buildingOnBoard),
						Price = price,
						FullGemPrice = fullGemPrice,
						QuestType = QuestType.Repair,
						State = QuestState.Available
					};

					playerData.CurrentQuests.Add(questData);
				}
			}
		}

		private static void UpdateExpansionQuests(MockServerPlayerData playerData, List<BuildingData> buildingsToExpand)
		{
			//no more expansion for this mockPlayer
			if (!buildingsToExpand.Any())
			{
				// Clearing the flag stops expansion candidates from being collected on later
				// calls; nothing in this class sets it back.
				playerData.HasExpansionQuests = false;
				return;
			}

			for (int i = 0; i < buildingsToExpand.Count; i++)
			{
				var buildingOnBoard = buildingsToExpand[i];
				// Expansion quests carry no price and target level 4. Candidates already exclude
				// buildings with a quest, so repeated calls do not duplicate them.
				var questData = new BuildingUpgradeData
				{
					BuildingIndexToUpgrade = (byte)playerData.BoardData.Buildings.IndexOf(buildingOnBoard),
					QuestType = QuestType.QuickExpansion,

					QuickRecoveryTargetLevel = 4,
					State = QuestState.Available
				};

				playerData.CurrentQuests.Add(questData);
			}
		}


		private static  uint[] SimulateBuildingPrices(int countToGenerate, MockServerPlayerData playerData)
		{
			//we want to simulate a session, and decide what the price distribution will be so we could buy atleast some each session
			var economyData = MockRemoteConfigurationService.GenerateMockEconomyData();
			var traverseData = new BoardTraverseResult();
			// Simulates one session as MaxPlayerEnergy rolls of 1 to 12 tiles each, adding every
			// traversal result into traverseData.
			for (int k = 0; k < economyData.MaxPlayerEnergy; k++)
			{
				//determine rolls
				int numOfTiles = UnityEngine.Random.Range(1, 13);
				var boardTraverseConfig = new MockBoardTraversalConfig
				{
					BoardData = playerData.BoardData,
					CurrentOnBoardIndex = playerData.PlayerData.CurrentTile,
					TraversedTiles = numOfTiles,
					LoginSettings = MockLoginSettings.GetDefaultLoginSettings()
				};

				//advance, receive money, create buildings
				traverseData += MockBoardTraverser.TraverseBoard(boardTraverseConfig);
			}

			// Session keys split over the buildings a player should buy give the base price: 20000
			// keys over 4 buildings is 5000.
			float buildingBasePrice = traverseData.TraverseResources.Keys / economyData.SimulationBuildingAmountBuyPerSession;

			//generate building prices
			List<uint> resultList = new List<uint>(countToGenerate);
			for (int i = 0; i < countToGenerate; i++)
			{
				uint price = SimulateBuildingPriceDistribution(buildingBasePrice, economyData.SimulationBuildingPriceVariationPercent);
				resultList.Add(price);
			}

			return resultList.ToArray();
		}

		private static uint SimulateBuildingPriceDistribution(float buildingBasePrice, float distributionRatio)
		{
			// Picks one of five equally likely bands. With base 1000 and ratio 0.1 they give 1000,
			// 1100, 1200, 900 and 800; the default case is unreachable.
			int type = UnityEngine.Random.Range(0, 5);

			switch (type)
			{
				case 0: //normal
					return (uint)Mathf.RoundToInt(buildingBasePrice);
				case 1: //plus
					return (uint)Mathf.RoundToInt(buildingBasePrice * (1f + distributionRatio));
				case 2: //pluscall
					return (uint)Mathf.RoundToInt(buildingBasePrice * (1f + distributionRatio * 2));
				case 3: //minus
					return (uint)Mathf.RoundToInt(buildingBasePrice * (1f - distributionRatio));
				case 4: //minuscall
					return (uint)Mathf.RoundToInt(buildingBasePrice * (1f - distributionRatio * 2));
				default:
					return 0u;
			}
		}
	}
}
