/*
 * Special-offer settings from the login shop data: the offered bundle, timer values, a one-time
 * flag and a shop image URL.
 */
using System;

namespace BoardKings.Shop
{
    public class SpecialOfferData
    {
        public SpecialOfferData()
        {
        }

        public ItemsBundle StoreBundle { get; set; }

        public long SpecialOfferTimer { get; set; }
        public bool SpecialOfferShowTimer { get; set; }
        public bool IsOneTime { get; set; }
        public string SpecialOfferShopImageURL { get; set; }

        /// <summary>
        /// Reports the bundle's item count, or 0 when there is no bundle.
        /// </summary>
        public override string ToString()
        {
            return String.Format("BundleCount: {0}, Timer: {1}, IsOneTime: {2}, ShopURL: {3}",
                StoreBundle == null ? 0 : StoreBundle.Items.Count, SpecialOfferTimer, IsOneTime,
                SpecialOfferShopImageURL);
        }
    }
}
