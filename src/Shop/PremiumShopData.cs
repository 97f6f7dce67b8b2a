/*
 * Holds the shop catalogue, the special offer and the one-click offer as settable properties.
 */
using System.Collections.Generic;

namespace BoardKings.Shop
{
    public class PremiumShopData
    {
        public List<ItemsBundle> ShopItems { get; set; }

        public SpecialOfferData SpecialOfferData { get; set; }

        public ItemsBundle OneClickBuyRollsOffer { get; set; }
    }
}
