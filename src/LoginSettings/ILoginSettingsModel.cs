/*
 * Exposes the loaded settings data beside helpers derived from it. Initialize takes the settings
 * data, string-keyed pass-by bonuses and energy settings; IsInitialized and
 * LoginSettingsReadySignal let callers check for or wait on that state before using the gem, bonus
 * and timer queries.
 */
using System;
using System.Collections.Generic;
using BoardKings.Economy;
using strange.extensions.signal.impl;

namespace BoardKings.LoginSettings
{
	public interface ILoginSettingsModel
	{
		ILoginSettingsData LoginSettings { get; }

		Signal LoginSettingsReadySignal { get; }

		EnergySettings EnergySettings { get; }

		bool IsInitialized { get; }

		void Initialize (ILoginSettingsData loginSettings, Dictionary<string,BKResource> PassByBonuses, EnergySettings energySettings);

		int GetMissingGems (long playerKeys, long priceKeys, long totalGemPrice);

		float GetMissingGemsRatio (long playerKeys, long priceKeys);

		BKResource GetRegularBuildingLandBonus (int buildingLevel, int regularIndex);

		TimeSpan GetTimeToNextFullRolls ();

		BKResource GetFacebookConnectBonuses ();

		BKResource GetFacebookInviteBonuses ();

		BKResource GetRegularBuildingPassbyBonus (int buildingLevel, int regularIndex);

		TimeSpan TimeToNextVendingMachineRefresh ();

		TimeSpan TimeToSaleEnd ();

		/// <summary>
		/// Nullable, so there can be no sale end timestamp.
		/// </summary>
		long? SaleEndTimestamp { get; }

		Dictionary<string,BKResource> PassByBonuses { get; }
        BKResource GetSpecialBuildingPassbyBonus( int boardLevel );
	}
}
