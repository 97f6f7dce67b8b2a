/*
 * Builds the perk choices for a mock upgrade popup by drawing perk types at random from a copy of
 * the caller's list and giving each a fixed amount. A one-time resource perk also draws a random
 * item type, whose amount comes from the lookup table.
 */
using System.Collections.Generic;
using BoardKings.Economy;
using BoardKings.LevelUp.Communication;
using MideRel.Extensions;

namespace BoardKings.Game.ServerMock.Server
{
	public static class MockPerkPopupDataGenerator
	{
		private static readonly List<PurchaseItemType> _oneTimeResourcesRewards = new List<PurchaseItemType>
		{
			PurchaseItemType.Keys
			, PurchaseItemType.Energy
			, PurchaseItemType.Premium
			, PurchaseItemType.Cop
		};
		/// <summary>
		/// Every type in _oneTimeResourcesRewards needs a key here, or the lookup for a one-time
		/// resource perk throws KeyNotFoundException.
		/// </summary>
		private static readonly Dictionary<PurchaseItemType, int> _oneTimeResourcesRewardValues = new Dictionary<PurchaseItemType, int>
		{
			{PurchaseItemType.Keys, 5000}
			, {PurchaseItemType.Energy,10}
			, {PurchaseItemType.Premium, 150}
			, {PurchaseItemType.Cop,2}
		};

		public static UpgradePerkPopupData GeneratePerksData(int howManyRewards, List<UpgradePerkType> availablePerks)
		{
			UpgradePerkPopupData upgradePerkPopupData = new UpgradePerkPopupData();
			upgradePerkPopupData.Perks = new List<PerkData>();
			// Drawing from a copy leaves the caller's list unchanged. The loop ends early when the
			// copy holds no types, so an empty availablePerks yields a popup with no perks.
			List<UpgradePerkType> perkTypes = new List<UpgradePerkType>(availablePerks);
			for (int i = 0; i < howManyRewards; i++)
			{
				if (perkTypes.Count == 0)
				{
					break;
				}
				PerkData perkData = new PerkData();

				UpgradePerkType perkType = perkTypes.PopRandom();
				perkData.PerkType = perkType;

				if (perkType == UpgradePerkType.OneTimeResources)
				{
					PurchaseItemType itemType = _oneTimeResourcesRewards.GetRandom();
					perkData.ItemType = itemType;
					perkData.Amount = _oneTimeResourcesRewardValues[itemType];
				}
				else if (perkType == UpgradePerkType.IncreaseRollsCapacity)
				{
					perkData.Amount = 5;
				}
				else if (perkType == UpgradePerkType.IncreasePiggyBankCapacity)
				{
					perkData.Amount = 500;
				}
				else
				{
					perkData.Amount = 1;
				}
				
				// Tokens are the loop index as text ("0", "1" and so on), so they are unique only
				// within one popup.
				perkData.BuyToken = i.ToString();
				upgradePerkPopupData.Perks.Add(perkData);
			}

			return upgradePerkPopupData;
		}
	}
}
