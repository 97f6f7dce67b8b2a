/*
 * Declares the game-balance settings as one data object: tables of limits in int and byte arrays,
 * three Bonuses groups, BKResource rewards and prices, float ratios for stealing and jail fines,
 * and nested settings objects for vending, landmarks, invites, sale, store, building formula,
 * bunnies and police offers. Every member has a setter as well as a getter, so any holder of this
 * interface can replace a value after it is filled.
 */
using BoardKings.Economy;
using BoardKings.GUI.Invite;
using BoardKings.GUI.Shop.Communication.ServerObjects;
using BoardKings.Building.Communication;
using BoardKings.Police;

namespace BoardKings.LoginSettings
{
	public interface ILoginSettingsData
	{
		int[] TutorialAvailableIdolz { get; set; }

		/// <summary>
		/// Byte elements cap each entry at 255, unlike the int tables around it.
		/// </summary>
		byte[] CopLimitByPoliceLevel { get; set; }

		int[] RollLimitByTrainLevel { get; set; }

		int[] GemLandLimitByTownHallLevel { get; set; }

		int[] CoinLandLimitByPiggyLevel { get; set; }

		Bonuses PassBonuses { get; set; }

		Bonuses LandBonuses { get; set; }

		Bonuses DoubleBonuses { get; set; }

		VendingMachineSettings VendingMachineSettings { get; set; }

		LandmarkSettings LandmarkSettings { get; set; }

		BKResource FacebookConnectBonuses { get; set; }

		int MinSuggestedFriendScore { get; set; }

		BKResource FacebookInviteBonuses { get; set; }

		/// <summary>
		/// Held as a byte, so the value lies between 0 and 255.
		/// </summary>
		byte BaseBuildingScore { get; set; }

		BKResource RemoteBoardCashResources { get; set; }

		BKResource RemoteBoardKeyResources { get; set; }

		BKResource RemoteBoardPremiumResources { get; set; }

		BKResource DamageBuildingBonus { get; set; }

		BKResource DestroyBuildingBonus { get; set; }

		float KingStealPercent { get; set; }

		float RemoteBoardKeyStealPercent { get; set; }

		BKResource StartingJailFine { get; set; }

		float JailFineReductionRatioForEachRoll { get; set; }

		float JailFineReceivePercent { get; set; }

		/// <summary>
		/// A byte count, so at most 255.
		/// </summary>
		byte RollsToUnlockCarrotKingMinigame { get; set; }

		byte[] EnabledBoardSkins { get; set; }

		RemoteTilesDistribution RemoteTilesDistribution { get; set; }

		BKResource TownHallUpgradeBonus { get; set; }

		BKResource PiggyBankUpgradeBonus { get; set; }

		PremiumExchangeChart PremiumExchangeNodes { get; set; }

		InviteAllRewardSettings InviteAllRewardSettings { get; set; }

		SaleSettings SaleSettings { get; set; }

		StoreSettings StoreSettings { get; set; }

		BuildingFormula BuildingFormula { get; set; }

		/// <summary>
		/// A long count of seconds.
		/// </summary>
		long InitialPortalTimerSeconds { get; set; }

		BunniesVisualSettings BunniesVisualSettings { get; set; }

		PoliceRefreshOfferSettings PoliceRefreshOfferSettings { get; set; }
	}
}
