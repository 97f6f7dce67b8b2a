using System;
using System.Collections.Generic;
using System.Linq;
using BoardKings.Building.Communication;
using BoardKings.Economy;
using BoardKings.GUI.Invite;
using BoardKings.GUI.Shop.Communication.ServerObjects;
using BoardKings.Landmarks.Data;
using BoardKings.LoginSettings;
using BoardKings.PartyMode.Communication;
using BoardKings.Police;
using BoardKings.PopulationMoral;
using BoardKings.Quests;
using BoardKings.Themes.ContentData;
using BoardKings.VideoReward;
using ThemeDice = BoardKings.Themes.ContentData.Dice;
using ToolThemeType = BoardKings.Layouts.Tool.ThemeType;

namespace BoardKings.Game.ServerMock.Server
{
	/// <summary>
	/// The settings the mock server sends at login: economy values, themes, landmarks and the energy refill.
	/// Each call builds a new instance, so callers may change what they get.
	/// </summary>
	public static class MockLoginSettings
	{
		private const int IDS_PER_THEME = 12;
		private const int BUILDING_LEVELS = 6;
		private const int PASS_BY_POSITIONS = 12;
		private const string PASSBY_KEY_FORMAT = "L{0}P{1}";

		public static LoginSettingsData GetDefaultLoginSettings()
		{
			return new LoginSettingsData
			{
				PassBonuses = new Bonuses { BaseGoTile = Cash(2000), RegularBuilding = Cash(100), PiggyBank = Cash(250), UpgradedBuildingFormula = 1.5f },
				LandBonuses = new Bonuses { BaseGoTile = Cash(5000), RegularBuilding = Cash(300), PiggyBank = Cash(1000), UpgradedBuildingFormula = 1.5f },
				DoubleBonuses = new Bonuses { BaseGoTile = Cash(10000), RegularBuilding = Cash(600), PiggyBank = Cash(2000), UpgradedBuildingFormula = 2f },
				VendingMachineSettings = new VendingMachineSettings
				{
					ItemsPerSkin = 12,
					ItemsToUnlockSkin = 10,
					RefreshIntervalInSeconds = 4 * 60 * 60,
					Themes = new Themes.ContentData.Themes { ThemesData = GetThemes() },
					MinScoreToUnlockVendingMachine = 20
				},
				LandmarkSettings = new LandmarkSettings { Landmarks = GetLandmarks(), RevertPrice = new BKResource { PremiumCurrency = 20 } },
				BaseBuildingScore = 1,
				RemoteBoardCashResources = Cash(1500),
				FacebookConnectBonuses = new BKResource { Energy = 50, PremiumCurrency = 20 },
				MinSuggestedFriendScore = 10,
				FacebookInviteBonuses = new BKResource { Energy = 10 },
				RemoteBoardKeyResources = new BKResource { Keys = 20 },
				RemoteBoardPremiumResources = new BKResource { PremiumCurrency = 2 },
				DamageBuildingBonus = Cash(1000),
				DestroyBuildingBonus = Cash(2500),
				KingStealPercent = 0.1f,
				RemoteBoardKeyStealPercent = 0.05f,
				StartingJailFine = new BKResource { Cash = 2000, Keys = 20 },
				JailFineReductionRatioForEachRoll = 0.1f,
				JailFineReceivePercent = 0.5f,
				RollsToUnlockCarrotKingMinigame = 3,
				EnabledBoardSkins = Enumerable.Range(0, ThemeCount).Select(id => (byte)id).ToArray(),
				RemoteTilesDistribution = new RemoteTilesDistribution
				{
					DestroyTileAmount = 1, DamagePercent = 0.3f, OccupyPercent = 0.2f, CashPercent = 0.5f, KeysPercent = 0.3f, PremiumPercent = 0.2f
				},
				TownHallUpgradeBonus = new BKResource { PremiumCurrency = 5 },
				PiggyBankUpgradeBonus = Cash(5000),
				TutorialAvailableIdolz = new[] { 0, 1, 4, 12, 13 },
				CopLimitByPoliceLevel = new byte[] { 0, 1, 2, 3, 4, 5, 6, 7, 8, 9, 10 },
				RollLimitByTrainLevel = new[] { 0, 50, 60, 70, 80, 90, 100, 110, 120, 130, 140 },
				GemLandLimitByTownHallLevel = new[] { 0, 5, 10, 15, 20, 25, 30, 35, 40, 45, 50 },
				CoinLandLimitByPiggyLevel = new[] { 0, 50000, 100000, 200000, 400000, 800000, 1600000, 3200000, 6400000, 12800000, 25600000 },
				PremiumExchangeNodes = new PremiumExchangeChart
				{
					Nodes = new[]
					{
						new PremiumExchangeChart.PremiumExchangeNode { Percentage = 0f, GemRatio = 100f },
						new PremiumExchangeChart.PremiumExchangeNode { Percentage = 50f, GemRatio = 40f },
						new PremiumExchangeChart.PremiumExchangeNode { Percentage = 100f, GemRatio = 0f }
					}
				},
				VideoRewardsSettings = new VideoRewardsSettings { MaxVideoAmount = 5, VideoRefillAmount = 1, VideoRefillDurationInSeconds = 60 * 60 },
				UpgradeWithGemsSettings = new UpgradeWithGemsSettings { PLevel = 2, PricePrecentageToAllowUpgrades = 0.7f, MaximumGemPrice = 100 },
				InviteAllRewardSettings = new InviteAllRewardSettings { TimeBetweenRewardsAfterInviteAllInDays = 1, RewardForInviteAll = new BKResource { Energy = 10 } },
				SaleSettings = new SaleSettings { SaleEnabled = false, ShowSaleTimer = false, SaleID = string.Empty },
				StoreSettings = new StoreSettings { SpecialOfferLocation = 0, BundlePackagesLocation = 1, GemPackagesLocation = 2, RollPackagesLocation = 3, CoinPackagesLocation = 4 },
				BuildingFormula = new BuildingFormula
				{
					QuickRecoverySecondsPerLevel = 60 * 60,
					QuickRecoveryFlatPricePerLevel = new BKResource { PremiumCurrency = 2 },
					QuickRecoveryBasePrice = new BKResource { PremiumCurrency = 5 }
				},
				InitialPortalTimerSeconds = 10 * 60,
				BunniesVisualSettings = new BunniesVisualSettings
				{
					CoinsCapIncrease = 1.2, CoinsCapMinimum = 1000, CoinsCapMaximum = 1000000,
					RollsCapMinimum = 1, RollsCapMaximum = 20, GemsCapMinimum = 1, GemsCapMaximum = 10,
					SmallEndAtPrecentage = 0.3f, CoinsMaximumMinimumRatio = 0.5f, SmallPortionsTimerMultiplier = 2,
					CoinsSmallPortionsMultiplier = 0.1f, RollsSmallPortionsMultiplier = 0.1f, GemsSmallPortionsMultiplier = 0.1f,
					MinTimeToShowResourcesInSeconds = 30f, MaxTimeToShowResourcesInSeconds = 300f, TimeToSetUserAsInactive = 600f,
					MoodTimerMultiplier = Enum.GetValues(typeof(PopulationMoralType)).Cast<PopulationMoralType>()
						.Select(type => new MoodTimerMultiplier { MoralType = type, Multiplier = 1f }).ToList(),
					IsNeedShuffle = false
				},
				PoliceRefreshOfferSettings = new PoliceRefreshOfferSettings { TimeFromSessionStartSeconds = 5 * 60, TimeToPoliceOfferDisappearSeconds = 60 },
				PartySettings = new PartySettings { NumberOfBunnies = 5, PartyDuration = 5 * 60 }
			};
		}

		/// <summary>
		/// The tutorial plays with the default settings, with its jail fine and landing bonus kept small.
		/// </summary>
		public static LoginSettingsData GetTutorialLoginSettings()
		{
			var settings = GetDefaultLoginSettings();
			settings.StartingJailFine = new BKResource { Cash = 1000 };
			settings.JailFineReceivePercent = 1f;
			settings.RemoteTilesDistribution.DestroyTileAmount = 0;
			return settings;
		}

		public static EnergySettings GetDefaultEnergySettings()
		{
			return new EnergySettings
			{
				EnergyRefillAmount = 5,
				EnergyRefillDurationInSeconds = 60 * 60,
				ExtraEnergyDelta = 0,
				SuperRefillAmountActive = false,
				SuperRefillDurationActive = false,
				SuperEnergyBaseActive = false
			};
		}

		/// <summary>
		/// Pass-by bonus per building level and position on the board, keyed L{level}P{position} with positions from 1.
		/// </summary>
		public static Dictionary<string, BKResource> GetProgressionPassByBonuses()
		{
			var bonuses = new Dictionary<string, BKResource>();
			for (int level = 0; level < BUILDING_LEVELS; level++)
			{
				for (int position = 1; position <= PASS_BY_POSITIONS; position++)
				{
					bonuses[string.Format(PASSBY_KEY_FORMAT, level, position)] = Cash(50 * (level + 1) * (position + 1));
				}
			}
			return bonuses;
		}

		private static int ThemeCount
		{
			get { return Enum.GetValues(typeof(ToolThemeType)).Length; }
		}

		/// <summary>
		/// Each theme owns a block of 12 ids: 10 idols (6 common, 3 rare, 1 legendary) then 2 dice.
		/// </summary>
		private static ThemeData[] GetThemes()
		{
			var themes = new List<ThemeData>();
			foreach (ToolThemeType themeType in Enum.GetValues(typeof(ToolThemeType)))
			{
				int themeId = (int)themeType;
				int firstId = themeId * IDS_PER_THEME;
				string name = themeType.ToString();
				themes.Add(new ThemeData
				{
					ThemeId = themeId,
					ThemeName = name,
					CommonIdolz = Idols(name, firstId, 6),
					RareIdolz = Idols(name, firstId + 6, 3),
					LegendaryIdolz = Idols(name, firstId + 9, 1),
					CommonDice = new ThemeDice { Id = firstId + 10, DiceName = name + "_Dice_Common" },
					RareLegendaryDice = new ThemeDice { Id = firstId + 11, DiceName = name + "_Dice_Rare" },
					Price = themeId == 0 ? (BKResource?)null : new BKResource { PremiumCurrency = 100 }
				});
			}
			return themes.ToArray();
		}

		private static Idol[] Idols(string themeName, int firstId, int count)
		{
			return Enumerable.Range(firstId, count).Select(id => new Idol { Id = id, IdolName = themeName + "_Avatar_" + id }).ToArray();
		}

		private static LandmarkData[] GetLandmarks()
		{
			var bonusTypes = (LandmarkBonusType[])Enum.GetValues(typeof(LandmarkBonusType));
			return bonusTypes.Select((bonusType, index) => new LandmarkData
			{
				Id = index + 1,
				Name = bonusType.ToString(),
				AnalyticsName = bonusType.ToString(),
				SpecialAbility = bonusType.ToString(),
				Trigger = "Land",
				Price = new BKResource { Cash = 50000 * (index + 1), PremiumCurrency = 0 },
				SalePrice = new BKResource { Cash = 25000 * (index + 1) },
				AssetBundleName = "landmark_" + (index + 1),
				ItemBundleBadge = ItemBundleBadgeType.None,
				NumberOfTiles = 1,
				BonusType = bonusType,
				DoubleFactor = 2,
				IsTimeDependent = false,
				CollectionIntervalInSeconds = 0
			}).ToArray();
		}

		private static BKResource Cash(long amount)
		{
			return new BKResource { Cash = amount };
		}
	}
}
