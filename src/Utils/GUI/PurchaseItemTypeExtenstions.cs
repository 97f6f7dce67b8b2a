/*
 * Maps purchase item types to shop sections and to display colours. Both methods switch over
 * Premium, Keys and Energy. Any other value falls back to the Beggining section or to Color.clear.
 */
using BoardKings.Economy;

using UnityEngine;

namespace BoardKings.Utils.GUI
{
    public static class PurchaseItemTypeExtenstions
    {
        /// <summary>
        /// Hex strings parsed by ItemColor through ColorUtility.TryParseHtmlString for the matching
        /// item type.
        /// </summary>
        public const string PREMIUM_COLOR_HEX = "#BD0DB7";
        public const string KEYS_COLOR_HEX = "#DB5F00";
        public const string ENERGY_COLOR_HEX = "#396276";

        public static BoardKings.GUI.Shop.ShopSectionType ToSectionType(this PurchaseItemType? purchaseItemType)
        {
            // A missing type opens the shop at the Beggining section, the same result as any
            // unmatched value.
            if (purchaseItemType.HasValue == false)
                return BoardKings.GUI.Shop.ShopSectionType.Beggining;

            switch (purchaseItemType.Value)
            {
                case PurchaseItemType.Premium:
                    return BoardKings.GUI.Shop.ShopSectionType.Premium;
                case PurchaseItemType.Keys:
                    return BoardKings.GUI.Shop.ShopSectionType.Keys;
                case PurchaseItemType.Energy:
                    return BoardKings.GUI.Shop.ShopSectionType.Energy;
                default:
                    return BoardKings.GUI.Shop.ShopSectionType.Beggining;
            }
        }

        public static Color ItemColor(this PurchaseItemType purchaseItemType)
        {
            // Starts as clear, so unmatched types return a transparent colour. For the three
            // matched types, TryParseHtmlString writes the parsed colour into this variable, and
            // its bool result is not checked.
            Color resultColor = Color.clear;

            switch (purchaseItemType)
            {
                case PurchaseItemType.Premium:
                    ColorUtility.TryParseHtmlString(PREMIUM_COLOR_HEX, out resultColor);
                    break;
                case PurchaseItemType.Keys:
                    ColorUtility.TryParseHtmlString(KEYS_COLOR_HEX, out resultColor);
                    break;
                case PurchaseItemType.Energy:
                    ColorUtility.TryParseHtmlString(ENERGY_COLOR_HEX, out resultColor);
                    break;
            }

            return resultColor;
        }
    }
}
