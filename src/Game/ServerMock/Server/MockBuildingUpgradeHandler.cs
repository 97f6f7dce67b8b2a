/*
 * Serves building-upgrade requests for the mock server and sets up the layout quest, working on
 * the shared player state in MockServerPlayerData: its quest list, resources, board buildings and
 * layout-quest tiles. HandleMockLayoutQuest, when the mock layout quest is enabled, makes sure a
 * NewLayout quest exists and scatters quest-item tiles on the board. HandleMockUpgrade finds the
 * quest for the requested building and charges its price. It then levels up or repairs the
 * building and replaces the quest. Finally it saves the player data and returns the full response.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BoardKings.Building;
using BoardKings.Building.Communication;
using BoardKings.Economy;
using BoardKings.Game.Communication;
using BoardKings.LevelUp.Communication;
using BoardKings.LoginSettings;
using BoardKings.Timing;
using BoardKings.Tutorial;
using MideRel.Configuration.Interfaces;
using MideRel.Extensions;
using RSG;
using UnityEngine;

namespace BoardKings.Game.ServerMock.Server
{
	public class MockBuildingUpgradeHandler
	{
		private const int NEXT_BUNNY_SCORE_AFTER_UPGRADE = 300;
		private const float PREMIUM_EXCHANGE_RATIO = 100f;
		private const int LEVEL_UP_PERKS = 2;

		/// <summary>
		/// Turns an existing CityUpgrade quest into a NewLayout quest, or adds a new one. The gem
		/// price is ItemsRequired × 50, so 10 required items cost 500 gems.
		/// </summary>
		public static void HandleMockLayoutQuest(MockConfiguration config, MockServerPlayerData playerData)
		{
			if (!config.LayoutQuestMockConfiguration.EnableLayoutQuest)
			{
				return;
			}

			BuildingUpgradeData buildingUpgradeData = playerData.CurrentQuests.Find(delegate(BuildingUpgradeData q)
				{
					return q.QuestType == QuestType.CityUpgrade;
				});
			if (buildingUpgradeData != null)
			{
				buildingUpgradeData.QuestType = QuestType.NewLayout;
				buildingUpgradeData.QuestItemsBalance = config.LayoutQuestMockConfiguration.ItemsStartWith;
				buildingUpgradeData.QuestItemsRequired = config.LayoutQuestMockConfiguration.ItemsRequired;
				buildingUpgradeData.Price = new BKResource {PremiumCurrency = (config.LayoutQuestMockConfiguration.ItemsRequired*50)};
				buildingUpgradeData.Enabled = true;
			}

			// The lookup runs again so that a quest converted just above, or one already present,
			// is reused; a new quest is added only when neither exists.
			buildingUpgradeData = playerData.CurrentQuests.Find(delegate(BuildingUpgradeData q)
				{
					return q.QuestType == QuestType.NewLayout;
				});

			if (buildingUpgradeData == null)
			{
				buildingUpgradeData = new BuildingUpgradeData()
				{
					QuestType = QuestType.NewLayout,
					QuestItemsBalance = config.LayoutQuestMockConfiguration.ItemsStartWith,
					QuestItemsRequired = config.LayoutQuestMockConfiguration.ItemsRequired,
					Price = new BKResource { PremiumCurrency = (config.LayoutQuestMockConfiguration.ItemsRequired*50) },
					Enabled = true
				};
				playerData.CurrentQuests.Add(buildingUpgradeData);
			}

			if (playerData.LocalLayoutQuestTiles == null)
			{
				playerData.LocalLayoutQuestTiles = new List<int>();
			}

			// Tiles already placed count toward the target. toAdd is the smaller of ItemsPerBoard
			// and the items still needed. For example, ItemsPerBoard 3, required 10 and balance 8
			// give toAdd 2; with one tile already listed, at most one more is added.
			int idealTileCount = playerData.LocalLayoutQuestTiles.Count;
			int toAdd = Mathf.Min(config.LayoutQuestMockConfiguration.ItemsPerBoard, buildingUpgradeData.QuestItemsRequired - buildingUpgradeData.QuestItemsBalance);
			// Rejected draws also use up the 20 tries, so fewer than toAdd tiles may be placed.
			// When toAdd is zero or less, the loop does not run.
			int maxTilePickTry = 20;
			for (int i = 0; idealTileCount < toAdd && i < maxTilePickTry; i++)
			{
				int randomTile = UnityEngine.Random.Range(0, playerData.BoardData.Tiles.Count);
				var pathTile = playerData.BoardData.Tiles[randomTile];

				// A tile qualifies only if its linked building is of type Tile and it is not
				// picked yet; the list stores indexes into Tiles.
				var building = playerData.BoardData.Buildings[(int) pathTile.LinkedBuildingIndex];
				if (building.Type != BuildingType.Tile || playerData.LocalLayoutQuestTiles.Contains(randomTile))
				{
					continue;
				}

				playerData.LocalLayoutQuestTiles.Add(randomTile);
				idealTileCount++;

			}
		}

		/// <summary>
		/// Buys the quest of the requested building: the price is paid in keys, a shortfall in gems; the building gains
		/// a level (or is repaired), the player gains score, and the quest list is topped up.
		/// </summary>
		public static ServerResponseBuildingUpgrade HandleMockUpgrade(MockServerPlayerData playerData, ServerRequestBuildingUpgrade request,
			LoginSettingsData loginSettings, IConfigurationManager configurationManager, List<BuildingUpgradeData> newQuests = null,
			bool useUnlockThemes = true)
		{
			// The request is invalid when there is no quest list, no quest for that building
			// index, or the index is past the end of the building list.
			var quest = playerData.CurrentQuests == null ? null
				: playerData.CurrentQuests.Find(q => q.BuildingIndexToUpgrade == request.BuildingIndexToUpgrade);
			if (quest == null || request.BuildingIndexToUpgrade >= playerData.BoardData.Buildings.Count)
			{
				return new ServerResponseBuildingUpgrade { Result = ServerResponseStatusType.InvalidRequest };
			}

			// Quick recovery is priced by the elapsed rebuild time; other quests use
			// DiscountedPrice when set, else Price.
			BKResource price = quest.QuestType == QuestType.QuickRecovery
				? GetQuickRecoveryPrice(quest, loginSettings.BuildingFormula)
				: quest.DiscountedPrice ?? quest.Price;
			BKResource resources = playerData.PlayerData.Resources;
			// Keys pay first. A shortfall is bought at 100 keys per gem, rounded up, and the
			// leftover keys drop to 0. For example, 250 keys against a price of 400 leave 150
			// missing, which costs 2 gems. The gem check covers the shortfall and the gem part of
			// the price together, and nothing is deducted before NotEnoughResources is returned.
			if (resources.Keys >= price.Keys)
			{
				resources.Keys -= price.Keys;
			}
			else
			{
				int missingGems = GetMissingGems(resources.Keys, price.Keys, PREMIUM_EXCHANGE_RATIO);
				if (resources.PremiumCurrency < missingGems + price.PremiumCurrency)
				{
					return new ServerResponseBuildingUpgrade
					{
						Result = ServerResponseStatusType.NotEnoughResources,
						CurrentResources = playerData.PlayerData.Resources
					};
				}
				resources.Keys = 0;
				resources.PremiumCurrency -= missingGems;
			}
			resources.PremiumCurrency -= price.PremiumCurrency;
			playerData.PlayerData.Resources = resources;

			var building = playerData.BoardData.Buildings[request.BuildingIndexToUpgrade];
			// A quick recovery raises the level to at least the target. A damaged building is only
			// repaired, with no level or score gain. Only a plain upgrade adds a level and
			// BaseBuildingScore. HighestLevel never decreases.
			if (quest.QuestType == QuestType.QuickRecovery)
			{
				// A quick recovery rebuilds the destroyed building up to its target level.
				building.IsDamaged = false;
				building.Level = Math.Max(building.Level, quest.QuickRecoveryTargetLevel);
				building.LogicalLevel = building.Level;
				building.HighestLevel = Math.Max(building.HighestLevel, building.Level);
			}
			else if (building.IsDamaged)
			{
				building.IsDamaged = false;
			}
			else
			{
				building.Level++;
				building.LogicalLevel = building.Level;
				building.HighestLevel = Math.Max(building.HighestLevel, building.Level);
				playerData.PlayerData.Score += loginSettings.BaseBuildingScore;
			}

			// The bought quest is replaced either by the quests the caller passed in or by
			// generated ones.
			playerData.CurrentQuests.Remove(quest);
			playerData.CompletedQuests++;
			if (newQuests != null)
			{
				playerData.CurrentQuests.AddRange(newQuests);
			}
			else
			{
				MockQuestGenerator.CreateMockQuestForMockPlayer(playerData);
			}

			// A town hall level-up offers perks, kept until one is selected.
			if (quest.QuestType == QuestType.CityUpgrade)
			{
				// LEVEL_UP_PERKS perks are drawn from the configured perks flagged IsAvailable.
				playerData.CurrentAvailablePerks = MockPerkPopupDataGenerator.GeneratePerksData(LEVEL_UP_PERKS, configurationManager
					.GetConfiguration<MockConfiguration>().AvailablePerks.Where(p => p.IsAvailable).Select(p => p.PerkType).ToList());
			}

			// With useUnlockThemes false, both ThemeSelectionList and CurrentSkinId in the
			// response are null.
			List<byte> themeSelection = useUnlockThemes ? GetLockedThemes(playerData, loginSettings) : null;
			playerData.SavePlayerData();

			// NextBunnyScore is the new score plus 300, so a score of 1200 gives 1500.
			return new ServerResponseBuildingUpgrade
			{
				Result = ServerResponseStatusType.OK,
				CurrentResources = playerData.PlayerData.Resources,
				NewBuildingData = building.Clone(),
				BuildingIndex = request.BuildingIndexToUpgrade,
				NewQuests = playerData.CurrentQuests,
				LocalQuestItemTiles = playerData.LocalLayoutQuestTiles,
				Score = playerData.PlayerData.Score,
				PLevel = playerData.BoardData.PLevel,
				MaxEnergy = playerData.PlayerData.MaxEnergy,
				ThemeSelectionList = themeSelection,
				CurrentSkinId = themeSelection == null ? null : GetCurrentSkinId(themeSelection),
				NextBunnyScore = playerData.PlayerData.Score + NEXT_BUNNY_SCORE_AFTER_UPGRADE,
				UpgradePerkPopupData = playerData.CurrentAvailablePerks
			};
		}

		/// <summary>
		/// The enabled board skins the player does not own yet.
		/// </summary>
		private static List<byte> GetLockedThemes(MockServerPlayerData playerData, LoginSettingsData loginSettings)
		{
			// Null lists count as empty, so no enabled skins gives an empty result.
			var ownedSkins = playerData.PlayerMetaData.AvailableBoardSkins ?? new List<int>();
			return (loginSettings.EnabledBoardSkins ?? new byte[0]).Where(skin => !ownedSkins.Contains(skin)).ToList();
		}

		/// <summary>
		/// Gems for the base price plus the price per target level, less the part of the rebuild time already passed.
		/// </summary>
		private static BKResource GetQuickRecoveryPrice(BuildingUpgradeData quest, BuildingFormula formula)
		{
			// For example, a base of 20 gems, 5 per level and target level 4 give 40. If half the
			// duration has passed, 20 remains. Past the full duration, the fraction goes negative
			// and is clamped to 0. A duration of zero or less makes it free, and the cast
			// truncates.
			int fullPrice = formula.QuickRecoveryBasePrice.PremiumCurrency
				+ quest.QuickRecoveryTargetLevel * formula.QuickRecoveryFlatPricePerLevel.PremiumCurrency;
			if (!quest.QuickRecoveryStartedTimeStamp.HasValue)
			{
				return new BKResource { PremiumCurrency = fullPrice };
			}

			long duration = TimestampUtil.GetTicksFromSeconds(formula.QuickRecoverySecondsPerLevel) * quest.QuickRecoveryTargetLevel;
			long passed = TimestampUtil.GetCurrentTimestampInTicks() - quest.QuickRecoveryStartedTimeStamp.Value;
			double left = duration <= 0 ? 0 : 1 - (double)passed / duration;
			return new BKResource { PremiumCurrency = Math.Max(0, (int)(fullPrice * left)) };
		}

		private static byte? GetCurrentSkinId(List<byte> unlockedThemes)
		{
			// A skin id is returned only when exactly one locked theme remains; otherwise the
			// result is null.
			if (!unlockedThemes.IsNullOrEmpty() && unlockedThemes.Count == 1)
			{
				return unlockedThemes[0];
			}

			return null;
		}

		private static int GetMissingGems(long playerKeys, long priceKeys, float premiumExchangeRatio)
		{
			// Called only when the player has fewer keys than the price, so the shortfall is
			// positive. For example, 150 / 100 = 1.5 rounds up to 2.
			long missingKeys = priceKeys - playerKeys;
			return (int) Mathf.Ceil(missingKeys / premiumExchangeRatio);
		}
	}
}
