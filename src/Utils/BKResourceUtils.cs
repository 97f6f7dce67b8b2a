/*
 * Bridges BKResource amounts and PurchaseItemType so that resource prizes can reuse purchase and
 * display code. Lookups from a resource check energy, then keys, then premium currency, and take
 * the first positive field. Conversions back build a new resource that holds a single field.
 */
using System.ComponentModel.Design;
using BoardKings.Economy;
using BoardKings.GUI;
using BoardKings.Player;
using UnityEngine;

namespace BoardKings.Utils
{
    public static class BKResourceUtils
    {
        public static PurchaseItemType GetPurchaseItemType(this BKResource prize)
        {
            // Order matters: a prize with 5 energy and 3 keys counts as Energy only.
            if (prize.Energy > 0)
            {
                return PurchaseItemType.Energy;
            }

            if (prize.Keys > 0)
            {
                return PurchaseItemType.Keys;
            }

            if (prize.PremiumCurrency > 0)
            {
                return PurchaseItemType.Premium;
            }

            // A prize with no positive field is treated as Keys.
            return PurchaseItemType.Keys;
        }

        public static BoardKings.GUI.ResourceChangeIndicator.ResourceType GetResourceChangeType(this BKResource prize)
        {
            if (prize.Energy > 0)
            {
                return BoardKings.GUI.ResourceChangeIndicator.ResourceType.Energy;
            }

            if (prize.Keys > 0)
            {
                return BoardKings.GUI.ResourceChangeIndicator.ResourceType.Keys;
            }

            if (prize.PremiumCurrency > 0)
            {
                return BoardKings.GUI.ResourceChangeIndicator.ResourceType.Gems;
            }

            // Uses the same order and the same Keys fallback as GetPurchaseItemType, with premium
            // shown as Gems.
            return BoardKings.GUI.ResourceChangeIndicator.ResourceType.Keys;
        }

        public static BoardKings.GUI.ResourceChangeIndicator.ResourceType GetResourceChangeTypeFromPurchaseItemType(this PurchaseItemType type)
        {
            switch (type)
            {
                case PurchaseItemType.Avatar:
                    return BoardKings.GUI.ResourceChangeIndicator.ResourceType.Avatar;
                case PurchaseItemType.Cop:
                    return BoardKings.GUI.ResourceChangeIndicator.ResourceType.Cops;
                case PurchaseItemType.Dice:
                    return BoardKings.GUI.ResourceChangeIndicator.ResourceType.Dice;
                case PurchaseItemType.Energy:
                    return BoardKings.GUI.ResourceChangeIndicator.ResourceType.Energy;
                case PurchaseItemType.Keys:
                    return BoardKings.GUI.ResourceChangeIndicator.ResourceType.Keys;
                case PurchaseItemType.Premium:
                    return BoardKings.GUI.ResourceChangeIndicator.ResourceType.Gems;
                default:
                    // Any type not listed above maps to Blank.
                    return BoardKings.GUI.ResourceChangeIndicator.ResourceType.Blank;
            }
        }

        /// <summary>
        /// Generally, for most flows (like get prizes in challenges or season rewards)
        /// we use BKResource to hold the "prize" that was acquired (or what was consumed etc.)
        /// In order to change the type of one these items and allows us to use the existing system
        /// we need a simple property that tells you what is BKResource that you're currently using
        /// so we can display the correct widget type etc.
        /// </summary>
        public static long GetPurchaseItemAmount(this BKResource prize)
        {
            if (prize.Energy > 0)
            {
                return prize.Energy;
            }

            if (prize.Keys > 0)
            {
                return prize.Keys;
            }

            if (prize.PremiumCurrency > 0)
            {
                return prize.PremiumCurrency;
            }

            // A prize with no positive field gives 0, even though GetPurchaseItemType reports Keys
            // for it.
            return 0;
        }

        /// <summary>
        /// Same as above, buy for providing the opposite thing.
        /// </summary>
        public static BKResource GetPurchasedItemResources(this PurchaseItemType itemType, long amount)
        {
            var outputResource = new BKResource();
            switch (itemType)
            {
                case PurchaseItemType.Energy:
                    // Energy and premium are set through methods that take a long; keys are
                    // assigned directly.
                    outputResource.SetLongEnergySafe(amount);
                    break;
                case PurchaseItemType.Keys:
                    outputResource.Keys = amount;
                    break;
                case PurchaseItemType.Premium:
                    outputResource.SetLongPremiumSafe(amount);
                    break;
            }

            return outputResource;
        }

        /// <summary>
        /// Copies only the field for the given type into a new resource. For example, Keys taken
        /// from a resource with 10 energy and 4 keys gives a resource with 4 keys; other types give
        /// an empty resource.
        /// </summary>
        public static BKResource GetResourceFromResources(BKResource resource, PurchaseItemType itemType)
        {
            var outputResource = new BKResource();
            switch (itemType)
            {
                case PurchaseItemType.Energy:
                    outputResource.Energy = resource.Energy;
                    break;
                case PurchaseItemType.Keys:
                    outputResource.Keys = resource.Keys;
                    break;
                case PurchaseItemType.Premium:
                    outputResource.PremiumCurrency = resource.PremiumCurrency;
                    break;
            }

            return outputResource;
        }
	}
}
