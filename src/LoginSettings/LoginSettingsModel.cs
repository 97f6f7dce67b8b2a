/*
 * Keeps login settings once Initialize has stored the settings data, a pass-by bonus table and
 * energy settings. Initialize then marks the model ready and dispatches LoginSettingsReadySignal.
 * Bonus getters look up the pass-by table by a formatted level and position key. Gem costs go
 * through PremiumExchangeChart, and the countdowns are worked out from the injected server time
 * and from the player and resource models. Most members read LoginSettings or _energySettings
 * without null checks, so Initialize must run before them. Only the pass-by lookup copes with a
 * missing table.
 */
using System;
using System.Collections.Generic;
using BoardKings.Economy;
using BoardKings.Player;
using BoardKings.Themes.ContentData;
using BoardKings.Timing;
using RSG;
using strange.extensions.signal.impl;

namespace BoardKings.LoginSettings
{
	public class LoginSettingsModel : ILoginSettingsModel
	{
		/// <summary>
		/// Example: level 3, zero-based index 0 gives "L3P1", because the index is incremented
		/// before formatting.
		/// </summary>
		private const string PASSBY_KEY_FORMAT = "L{0}P{1}";
		/// <summary>
		/// Passed as a zero-based index, so after the increment the special building's key uses
		/// position 9, e.g. "L2P9".
		/// </summary>
		private const int SPECIAL_BUILDING_POSITION = 8;
		private EnergySettings _energySettings;

		[Inject]
		public IPlayerModel PlayerModel { get;  set; }

		[Inject]
		public IResourcesModel ResourcesModel { get; set; }
		
		[Inject]
		public IServerTimeTranslator ServerTimeTranslator { get; private set; }

		public ILoginSettingsData LoginSettings { get; private set; }

		/// <summary>
		/// Created in the constructor, so listeners can subscribe before Initialize runs.
		/// </summary>
		public Signal LoginSettingsReadySignal { get; private set; }

		public bool IsInitialized { get; private set; }

		public Dictionary<string, BKResource> PassByBonuses { get; private set; }

		public EnergySettings EnergySettings
		{
			get { return _energySettings; }
		}

		public LoginSettingsModel()
		{
			LoginSettingsReadySignal = new Signal();
		}

		public void Initialize(ILoginSettingsData loginSettings, Dictionary<string, BKResource> passByBonuses, EnergySettings energySettings)
		{
			_energySettings = energySettings;
			LoginSettings = loginSettings;
			IsInitialized = true;
			PassByBonuses = passByBonuses;
			// Dispatched after all fields are assigned, so listeners see a complete model.
			LoginSettingsReadySignal.Dispatch();
		}

		public BKResource GetRegularBuildingLandBonus(int buildingLevel, int buildingIndex)
		{
			// Land bonuses use the same pass-by table and keys; there is no separate land lookup.
			return GetRegularBuildingPassbyBonus(buildingLevel, buildingIndex);
		}
		
		public BKResource GetRegularBuildingPassbyBonus(int buildingLevel, int buildingIndex)
		{
			if (PassByBonuses == null)
			{
				// Before Initialize, or if Initialize was given a null table, every pass-by bonus
				// is zero.
				return BKResource.Zero;
			}

			// Converts the zero-based index to the one-based position used in the keys.
			buildingIndex++;
			string key = string.Format(PASSBY_KEY_FORMAT, buildingLevel, buildingIndex);
			BKResource bonus;
			// The result of TryGetValue is ignored: a missing key leaves bonus at the default
			// value of BKResource, and that default is returned.
			PassByBonuses.TryGetValue(key, out bonus);
			return bonus;
		}
		
		public int GetMissingGems(long playerKeys, long priceKeys, long totalGemPrice)
		{
			return LoginSettings.PremiumExchangeNodes.GetMissingGems(playerKeys, priceKeys, totalGemPrice);
		}
		
		public float GetMissingGemsRatio(long playerKeys, long priceKeys)
		{
			return LoginSettings.PremiumExchangeNodes.GetMissingGemsRatio(playerKeys, priceKeys);
		}

		public TimeSpan TimeToNextVendingMachineRefresh()
		{
			DateTime currentTime = ServerTimeTranslator.CurrentUtcServerTime;
			double timeSpamInSeconds = currentTime.GetUnixTimestampInSecondsFromUtcDateTime();
			int refreshIntervalInSeconds = LoginSettings.VendingMachineSettings.RefreshIntervalInSeconds;
			// Refreshes fall on multiples of the interval counted from the Unix epoch. Example:
			// interval 3600, timestamp 7300 gives 7300 % 3600 = 100, so 3500 seconds remain.
			return TimeSpan.FromSeconds(refreshIntervalInSeconds - timeSpamInSeconds % refreshIntervalInSeconds);
		}

		public TimeSpan TimeToSaleEnd()
		{
			if (LoginSettings.SaleSettings == null || !LoginSettings.SaleSettings.SaleEndTime.HasValue)
			{
				return TimeSpan.Zero;
			}
			
			DateTime currentTime = ServerTimeTranslator.CurrentUtcServerTime;
			long currentTimeInTicks = currentTime.GetUnixTimestampInTicksFromUtcDateTime();

			// Subtracted from Unix-epoch ticks below, so SaleEndTime is treated as ticks since the
			// Unix epoch.
			long saleEndTimeStamp = LoginSettings.SaleSettings.SaleEndTime.Value;
			
			// Negative once the sale end has passed; it is not clamped to zero.
			return TimeSpan.FromTicks(saleEndTimeStamp - currentTimeInTicks);
		}
		
		public long? SaleEndTimestamp => LoginSettings.SaleSettings?.SaleEndTime;

		public TimeSpan GetTimeToNextFullRolls()
		{
			// Zero or negative when energy is already at or above the maximum, which returns zero.
			int numRollsUntilFull = PlayerModel.FinalMaxEnergy - ResourcesModel.Energy;

			if (numRollsUntilFull <= 0)
			{
				return TimeSpan.Zero;
			}

			TimeSpan timeSinceLastEnergyTick = PlayerModel.EnergyTimer.TimeSinceLastTick;
			float secondsPerEnergy = (float)_energySettings.EnergyRefillDurationInSeconds / (float)_energySettings.EnergyRefillAmount;
			// Example: 5 rolls missing, refill of 2 per 600 s gives 300 s each, so 1500 s; minus
			// 100 s since the last tick leaves 1400 s.
			TimeSpan remainingTimeForNextRolls = TimeSpan.FromSeconds(numRollsUntilFull * secondsPerEnergy) - timeSinceLastEnergyTick;
			return remainingTimeForNextRolls;
		}

		public BKResource GetFacebookConnectBonuses()
		{
			return LoginSettings.FacebookConnectBonuses;
		}

		public BKResource GetFacebookInviteBonuses()
		{
			return LoginSettings.FacebookInviteBonuses;
		}
		
		public BKResource GetSpecialBuildingPassbyBonus(int boardLevel)
		{
			// Uses the same table as regular buildings, with the fixed position constant as the
			// index.
			return GetRegularBuildingPassbyBonus(boardLevel, SPECIAL_BUILDING_POSITION);
		}
	}
}
