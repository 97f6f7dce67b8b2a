/*
 * Describes one purchasable bundle: its store identifiers, displayed prices, discount and badge
 * flags, and a lazily built cache of item amounts per item type.
 */
using System.Collections.Generic;
using BoardKings.Economy;
using BoardKings.GUI.Shop.Communication.ServerObjects;
using MideRel.Extensions;
using BoardKings.GUI.Shop;


namespace BoardKings.Shop
{
	public class ItemsBundle
	{
		private bool _isBundleSorted = false;
		private List<PurchasedItem> _sortedItems = null;

		public string ImageUrl;

		public List<PurchasedItem> Items { get; set; }
		public string JellyPackageID { get; set; }
		public string VendorPackageID { get; set; }
		public string PreSaleVendorPackageID { get; set; }
		public int DisplayBonusAmount { get; set; }
		public int DisplayDiscountPercent { get; set; }
		public ItemBundleBadgeType ItemBundleBadge { get; set; }
		public int Price { get; set; } //original price in cents/agorots
		public bool IsOnSale { get; set; }
		public bool DisplayDiscountBadge { get; set; }
		public string FormattedPrice { get; set; }
		public string PreSaleFormattedPrice { get; set; }
        public bool PartyModeEnabled { get; set; }
        public StoreSectionType StoreSectionType { get; set; }

		//cache categoryItemType to amount based on Items
		private readonly Dictionary<PurchaseItemType, long> 
			_totalForPurchaseTypes = new Dictionary<PurchaseItemType, long>();

        /// <summary>
        /// Null when Items is null or empty; otherwise the first entry in list order.
        /// </summary>
        public PurchasedItem FirstItem
        {
            get { return Items.IsNullOrEmpty() ? null : Items[0]; }
        }

        public bool HasBadges
        {
            // True if any badge source is set: the discount badge flag, a bundle badge other than
            // NA, or party mode.
            get { return DisplayDiscountBadge || ItemBundleBadge != ItemBundleBadgeType.NA || PartyModeEnabled; }
        }

		public bool IsInApp()
		{
			// A bundle counts as in-app when its vendor package ID is non-empty.
			return !VendorPackageID.IsNullOrEmpty();
		}

		/// <summary>
		/// Fills the totals on first use. While Items is null or empty the cache stays empty and is
		/// rebuilt on each call. Once filled, it ignores later changes to Items. Types absent from
		/// the bundle return 0.
		/// </summary>
		public long GetTotalForItemType(PurchaseItemType itemType)
		{
			if (_totalForPurchaseTypes.IsNullOrEmpty())
			{
				CacheItemTypesData();
			}

			if (_totalForPurchaseTypes.ContainsKey(itemType))
			{
				return _totalForPurchaseTypes[itemType];
			}

			return 0;
		}

		private void CacheItemTypesData()
		{
			if (Items.IsNullOrEmpty())
			{
				return;
			}

			// Example: two items of one type with amounts 100 and 50, plus one of another type
			// with 5, give totals of 150 and 5.
			foreach (var singleItem in Items)
			{
				if (_totalForPurchaseTypes.ContainsKey(singleItem.ItemType))
				{
					_totalForPurchaseTypes[singleItem.ItemType] += singleItem.Amount;
				}
				else
				{
					_totalForPurchaseTypes.Add(singleItem.ItemType, singleItem.Amount);
				}
			}
		}
	}

}
