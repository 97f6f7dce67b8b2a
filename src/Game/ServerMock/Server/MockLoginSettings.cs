/*
 * Builds the mock server's settings in code: a large default login set, a tutorial variant derived
 * from it, default energy settings, a pass-by bonus table and generated vending machine themes.
 * GetDefaultLoginSettings allocates new objects on every call, so GetTutorialLoginSettings can
 * change its copy without affecting other callers. Theme, idol and dice ids come from simple
 * formulas over the constants below, so changing a constant shifts the ids that follow it.
 */
using System.Collections.Generic;
using BoardKings.Building.Communication;
using BoardKings.Economy;
using BoardKings.GUI.Invite;
using BoardKings.GUI.Shop.Communication.ServerObjects;
using BoardKings.Landmarks.Data;
using BoardKings.LoginSettings;
using BoardKings.PartyMode.Communication;
using BoardKings.PopulationMoral;
using BoardKings.Quests;
using BoardKings.Themes.ContentData;
using BoardKings.VideoReward;

namespace BoardKings.Game.ServerMock.Server
{
	/// <summary>
	/// The settings the mock server sends at login and plays by. Each call builds a new object, so
	/// callers may change what they get.
	/// </summary>
	public static class MockLoginSettings
	{
		/// <summary>
		/// Highest level in the pass-by table; levels run from 0 to this value inclusive, giving 11
		/// levels.
		/// </summary>
		private const int PASS_BY_LEVELS = 10;
		/// <summary>
		/// Positions per level in the pass-by table, numbered 1 to 64, so the table holds 11 * 64 =
		/// 704 entries.
		/// </summary>
		private const int PASS_BY_POSITIONS = 64;
		/// <summary>
		/// Number of generated themes. Theme 0 has no price, and each other theme costs 100 premium
		/// currency per theme id.
		/// </summary>
		private const int THEME_COUNT = 3;
		/// <summary>
		/// Idols per rarity in each theme. With three rarities, each theme spans 9 idol ids. The
		/// vending machine settings also use this value for items per skin and items needed to
		/// unlock a skin.
		/// </summary>
		private const int IDOLS_PER_RARITY = 3;

		public static LoginSettingsData GetDefaultLoginSettings()
		{
			// Durations are written as products of seconds; for example, 4 * 60 * 60 = 14400 and 8
			// * 60 * 60 = 28800. The cop, roll, gem land and coin land limit arrays each hold six
			// entries. Vending machine themes are generated by GetThemes on each call.
			return new LoginSettingsData
			{
				PassBonuses = new Bonuses
				{
					BaseGoTile = new BKResource { Keys = 200 },
					RegularBuilding = new BKResource { Keys = 20 },
					PiggyBank = new BKResource { Keys = 50 },
					UpgradedBuildingFormula = 1.5f
				},
				LandBonuses = new Bonuses
				{
					BaseGoTile = new BKResource { Keys = 400 },
					RegularBuilding = new BKResource { Keys = 50 },
					PiggyBank = new BKResource { Keys = 150 },
					UpgradedBuildingFormula = 1.5f
				},
				DoubleBonuses = new Bonuses
				{
					BaseGoTile = new BKResource { Keys = 100 },
					RegularBuilding = new BKResource { Keys = 20 },
					PiggyBank = new BKResource { Keys = 50 },
					UpgradedBuildingFormula = 1f
				},
				VendingMachineSettings = new VendingMachineSettings
				{
					ItemsPerSkin = IDOLS_PER_RARITY,
					ItemsToUnlockSkin = IDOLS_PER_RARITY,
					RefreshIntervalInSeconds = 4 * 60 * 60,
					Themes = GetThemes(),
					MinScoreToUnlockVendingMachine = 10
				},
				LandmarkSettings = new LandmarkSettings
				{
					Landmarks = new[]
					{
						new LandmarkData { Id = 1, Name = "Fountain", AnalyticsName = "Fountain", NumberOfTiles = 1, BonusType = LandmarkBonusType.LandCoins, Price = new BKResource { PremiumCurrency = 100 }, IsTimeDependent = true, CollectionIntervalInSeconds = 4 * 60 * 60 },
						new LandmarkData { Id = 2, Name = "Windmill", AnalyticsName = "Windmill", NumberOfTiles = 1, BonusType = LandmarkBonusType.LandEnergy, Price = new BKResource { PremiumCurrency = 150 }, IsOnSale = true, SalePrice = new BKResource { PremiumCurrency = 120 }, DisplayDiscountPercent = 20, IsTimeDependent = true, CollectionIntervalInSeconds = 4 * 60 * 60 },
						new LandmarkData { Id = 3, Name = "Watchtower", AnalyticsName = "Watchtower", NumberOfTiles = 1, BonusType = LandmarkBonusType.CopGeneration, Price = new BKResource { PremiumCurrency = 200 }, IsTimeDependent = true, CollectionIntervalInSeconds = 8 * 60 * 60 }
					},
					RevertPrice = new BKResource { PremiumCurrency = 10 }
				},
				BaseBuildingScore = 1,
				RemoteBoardCashResources = new BKResource { Keys = 100 },
				FacebookConnectBonuses = new BKResource { PremiumCurrency = 25 },
				MinSuggestedFriendScore = 10,
				FacebookInviteBonuses = new BKResource { PremiumCurrency = 5 },
				RemoteBoardKeyResources = new BKResource { Keys = 200 },
				RemoteBoardPremiumResources = new BKResource { PremiumCurrency = 2 },
				DamageBuildingBonus = new BKResource { Keys = 150 },
				DestroyBuildingBonus = new BKResource { Keys = 300 },
				KingStealPercent = 0.1f,
				RemoteBoardKeyStealPercent = 0.05f,
				StartingJailFine = new BKResource { Keys = 500 },
				JailFineReductionRatioForEachRoll = 0.1f,
				JailFineReceivePercent = 0.5f,
				RollsToUnlockCarrotKingMinigame = 20,
				EnabledBoardSkins = new byte[] { 0, 1, 2 },
				RemoteTilesDistribution = new RemoteTilesDistribution
				{
					DestroyTileAmount = 1,
					DamagePercent = 0.3f,
					OccupyPercent = 0.2f,
					CashPercent = 0.5f,
					KeysPercent = 0.4f,
					PremiumPercent = 0.1f
				},
				TownHallUpgradeBonus = new BKResource { Energy = 10 },
				PiggyBankUpgradeBonus = new BKResource { Keys = 500 },
				TutorialAvailableIdolz = new[] { 1, 2, 3 },
				CopLimitByPoliceLevel = new byte[] { 1, 2, 3, 4, 5, 6 },
				RollLimitByTrainLevel = new[] { 3, 4, 5, 6, 7, 8 },
				GemLandLimitByTownHallLevel = new[] { 5, 10, 15, 20, 25, 30 },
				CoinLandLimitByPiggyLevel = new[] { 1000, 2000, 4000, 8000, 16000, 32000 },
				PremiumExchangeNodes = new PremiumExchangeChart
				{
					Nodes = new[]
					{
						new PremiumExchangeChart.PremiumExchangeNode { Percentage = 0, GemRatio = 100 },
						new PremiumExchangeChart.PremiumExchangeNode { Percentage = 50, GemRatio = 60 },
						new PremiumExchangeChart.PremiumExchangeNode { Percentage = 100, GemRatio = 0 }
					}
				},
				VideoRewardsSettings = new VideoRewardsSettings
				{
					MaxVideoAmount = 5,
					VideoRefillAmount = 1,
					VideoRefillDurationInSeconds = 60 * 60
				},
				UpgradeWithGemsSettings = new UpgradeWithGemsSettings
				{
					PLevel = 1,
					PricePrecentageToAllowUpgrades = 0.8f,
					MaximumGemPrice = 50
				},
				InviteAllRewardSettings = new InviteAllRewardSettings
				{
					TimeBetweenRewardsAfterInviteAllInDays = 1,
					RewardForInviteAll = new BKResource { Energy = 10 }
				},
				SaleSettings = new SaleSettings { SaleEnabled = false, ShowSaleTimer = false },
				StoreSettings = new StoreSettings
				{
					SpecialOfferLocation = 0,
					BundlePackagesLocation = 1,
					GemPackagesLocation = 2,
					RollPackagesLocation = 3,
					CoinPackagesLocation = 4
				},
				BuildingFormula = new BuildingFormula
				{
					QuickRecoverySecondsPerLevel = 60,
					QuickRecoveryFlatPricePerLevel = new BKResource { PremiumCurrency = 1 },
					QuickRecoveryBasePrice = new BKResource { PremiumCurrency = 5 }
				},
				InitialPortalTimerSeconds = 60,
				BunniesVisualSettings = new BunniesVisualSettings
				{
					CoinsCapIncrease = 1.1,
					CoinsCapMinimum = 100,
					CoinsCapMaximum = 10000,
					RollsCapMinimum = 1,
					RollsCapMaximum = 10,
					GemsCapMinimum = 1,
					GemsCapMaximum = 10,
					SmallEndAtPrecentage = 0.2f,
					CoinsMaximumMinimumRatio = 0.5f,
					SmallPortionsTimerMultiplier = 2,
					CoinsSmallPortionsMultiplier = 0.5f,
					RollsSmallPortionsMultiplier = 0.5f,
					GemsSmallPortionsMultiplier = 0.5f,
					MinTimeToShowResourcesInSeconds = 30,
					MaxTimeToShowResourcesInSeconds = 120,
					TimeToSetUserAsInactive = 300,
					MoodTimerMultiplier = new List<MoodTimerMultiplier>
					{
						new MoodTimerMultiplier { MoralType = PopulationMoralType.Overjoyed, Multiplier = 0.5f },
						new MoodTimerMultiplier { MoralType = PopulationMoralType.Satisfied, Multiplier = 1f },
						new MoodTimerMultiplier { MoralType = PopulationMoralType.Apathetic, Multiplier = 1.5f },
						new MoodTimerMultiplier { MoralType = PopulationMoralType.Worried, Multiplier = 2f },
						new MoodTimerMultiplier { MoralType = PopulationMoralType.Upset, Multiplier = 3f },
						new MoodTimerMultiplier { MoralType = PopulationMoralType.Angry, Multiplier = 4f }
					},
					IsNeedShuffle = false
				},
				PartySettings = new PartySettings { NumberOfBunnies = 10, PartyDuration = 60 * 60 }
			};
		}

		/// <summary>
		/// The default settings with the tutorial's own values: the steal opens after a few rolls.
		/// </summary>
		public static LoginSettingsData GetTutorialLoginSettings()
		{
			// Starts from a freshly built default set, so the changes below stay local to this
			// result.
			var settings = GetDefaultLoginSettings();
			// Replaces the default of 20 rolls with the tutorial constant.
			settings.RollsToUnlockCarrotKingMinigame = (byte) BoardKings.Tutorial.TutorialConsts.FIRST_ROLLS_TO_UNLOCK_STEAL;
			settings.BaseBuildingScore = 1;
			return settings;
		}

		public static EnergySettings GetDefaultEnergySettings()
		{
			// A refill of 5 energy per period of 60 * 60 = 3600 seconds, with an extra delta of
			// zero.
			return new EnergySettings
			{
				EnergyRefillAmount = 5,
				EnergyRefillDurationInSeconds = 60 * 60,
				ExtraEnergyDelta = 0
			};
		}

		/// <summary>
		/// Pass-by gains keyed L{level}P{position}; they grow with the building level.
		/// </summary>
		public static Dictionary<string, BKResource> GetProgressionPassByBonuses()
		{
			// Keys take the form L{level}P{position}, for example L0P1 up to L10P64.
			var bonuses = new Dictionary<string, BKResource>();
			for (int level = 0; level <= PASS_BY_LEVELS; level++)
			{
				for (int position = 1; position <= PASS_BY_POSITIONS; position++)
				{
					// Every position on a level gets the same value, Keys = 10 * (level + 1). So
					// L0P1 gives 10 keys, L3P20 gives 40, and L10P64 gives 110.
					bonuses[string.Format("L{0}P{1}", level, position)] = new BKResource { Keys = 10 * (level + 1) };
				}
			}
			return bonuses;
		}

		private static BoardKings.Themes.ContentData.Themes GetThemes()
		{
			// One theme per id, from 0 to THEME_COUNT - 1.
			var themes = new ThemeData[THEME_COUNT];
			for (int themeId = 0; themeId < THEME_COUNT; themeId++)
			{
				// Each theme takes a block of 3 rarities * 3 idols = 9 ids, starting at 1. Theme 0
				// uses 1-9, theme 1 uses 10-18 and theme 2 uses 19-27. Common, rare and legendary
				// idols take the block's thirds in that order.
				int firstIdol = themeId * IDOLS_PER_RARITY * 3 + 1;
				// Dice ids come in pairs per theme: the common die is 10 + 2 * themeId and the
				// rare/legendary die is the next id. So theme 0 has dice 10 and 11, and theme 2
				// has 14 and 15. Theme 2 costs 200 premium currency.
				themes[themeId] = new ThemeData
				{
					ThemeId = themeId,
					ThemeName = "Theme" + themeId,
					Price = themeId == 0 ? (BKResource?) null : new BKResource { PremiumCurrency = 100 * themeId },
					CommonIdolz = GetIdols(firstIdol),
					RareIdolz = GetIdols(firstIdol + IDOLS_PER_RARITY),
					LegendaryIdolz = GetIdols(firstIdol + 2 * IDOLS_PER_RARITY),
					CommonDice = new BoardKings.Themes.ContentData.Dice { Id = 10 + 2 * themeId, DiceName = "Dice" + (10 + 2 * themeId) },
					RareLegendaryDice = new BoardKings.Themes.ContentData.Dice { Id = 11 + 2 * themeId, DiceName = "Dice" + (11 + 2 * themeId) }
				};
			}
			return new BoardKings.Themes.ContentData.Themes { ThemesData = themes };
		}

		/// <summary>
		/// Builds IDOLS_PER_RARITY consecutive idols starting at firstId; with firstId 10 they are
		/// Idol10, Idol11 and Idol12.
		/// </summary>
		private static Idol[] GetIdols(int firstId)
		{
			var idols = new Idol[IDOLS_PER_RARITY];
			for (int i = 0; i < IDOLS_PER_RARITY; i++)
			{
				idols[i] = new Idol { Id = firstId + i, IdolName = "Idol" + (firstId + i) };
			}
			return idols;
		}
	}
}
