/*
 * Static helpers that turn game enum values into the label strings sent to analytics. Each method
 * maps known cases to fixed constants and falls back either to the enum's own name or to a default
 * label, so every input yields a string.
 */
using BoardKings.Challenge;
using BoardKings.Challenge.Data;
using BoardKings.Economy;
using BoardKings.LevelUp.Communication;
using BoardKings.Mingleboard.Data;
using UnityEngine;

namespace BoardKings.Analytics {
	public static class AnalyticsUtils {
		private const string ANALYTICS_KEYS_NAME = "Coins";
		private const string ANALYTICS_ENERGY_NAME = "Rolls";
		private const string ANALYTICS_PREMIUM_NAME = "Gems";
		private const string ANALYTICS_COP_NAME = "Cop";
		
		private const string ANALYTICS_PERK_PIGGY = "PiggyBonus";
		private const string ANALYTICS_PERK_TOWNHALL = "TownHallGems";
		private const string ANALYTICS_PERK_ROLL_CAP = "IncreaseRollsCap";
		private const string ANALYTICS_PERK_COP_CAP = "IncreaseCopsCap";
		private const string ANALYTICS_PERK_EXPANSION = "LayoutChange";
		
		private const string ANALYTICS_TOURNAMENT_TYPE_NAME = "Tournament";
		private const string ANALYTICS_RAFFLE_TYPE_NAME = "Raffle_Challenge";
		private const string ANALYTICS_SINGLE_PLAYER_TYPE_NAME = "Single_Player_Challenge";
		private const string ANALYTICS_TOP_PLAYERS_TYPE_NAME = "Top_Players_Challenge";

		/// <summary>
		/// Null input or a tile type without a listed case gives AttackType.None.
		/// </summary>
		public static AttackType GetAttackType(MingleTileType? mingleTileType) {
			if (mingleTileType.HasValue) {
				switch (mingleTileType.Value) {
					case MingleTileType.Damage:
						return AttackType.Damage;
					case MingleTileType.Destroy:
						return AttackType.Destroy;
					case MingleTileType.Occupy:
						return AttackType.Occupy;
				}
			}
			return AttackType.None;
		}

		/// <summary>
		/// Only Keys, Energy, Premium and Cop are renamed, to Coins, Rolls, Gems and Cop; any other
		/// item type is sent as its enum name.
		/// </summary>
		public static string TranslatePurchaseItemTypeToAnalytics(PurchaseItemType purchaseType) {
			if (purchaseType == PurchaseItemType.Keys) {
				return ANALYTICS_KEYS_NAME;
			}
			if (purchaseType == PurchaseItemType.Energy) {
				return ANALYTICS_ENERGY_NAME;
			}
			if (purchaseType == PurchaseItemType.Premium) {
				return ANALYTICS_PREMIUM_NAME;
			}
			if (purchaseType == PurchaseItemType.Cop) {
				return ANALYTICS_COP_NAME;
			}
			return purchaseType.ToString();
		}

		/// <summary>
		/// itemType is read only for OneTimeResources, where the perk is labelled by the resource
		/// granted. Perks not listed are sent as their enum name.
		/// </summary>
		public static string PerkTypeToAnalyticsString(UpgradePerkType perkType, PurchaseItemType itemType) {
			switch (perkType) {
				case UpgradePerkType.IncreasePiggyBankCapacity:
					return ANALYTICS_PERK_PIGGY;
				case UpgradePerkType.IncreaseThGemsCapacity:
					return ANALYTICS_PERK_TOWNHALL;
				case UpgradePerkType.IncreaseRollsCapacity:
					return ANALYTICS_PERK_ROLL_CAP;
				case UpgradePerkType.IncreaseCopCapacity:
					return ANALYTICS_PERK_COP_CAP;
				case UpgradePerkType.Expansion:
					return ANALYTICS_PERK_EXPANSION;
				case UpgradePerkType.OneTimeResources:
					return TranslatePurchaseItemTypeToAnalytics(itemType);
			}
			return perkType.ToString();
		}

		/// <summary>
		/// Raffle, SinglePlayer and TopXPlayers get their own labels; every other trial type is
		/// labelled Tournament.
		/// </summary>
		public static string TrialTypeAnalyticsString(TrialTypes trialType) {
			switch (trialType) {
				case TrialTypes.Raffle:
					return ANALYTICS_RAFFLE_TYPE_NAME;
				case TrialTypes.SinglePlayer:
					return ANALYTICS_SINGLE_PLAYER_TYPE_NAME;
				case TrialTypes.TopXPlayers:
					return ANALYTICS_TOP_PLAYERS_TYPE_NAME;
			}
			return ANALYTICS_TOURNAMENT_TYPE_NAME;
		}
	}
}
