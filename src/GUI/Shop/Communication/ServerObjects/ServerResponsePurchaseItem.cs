/*
 * Holds the server's purchase reply, which adds the requested bundle ID and the purchased items to
 * a player-resource response. It also defines StoreSettings, a set of byte values that give the
 * location of five store sections.
 */
using System.Collections.Generic;
using BoardKings.Economy;
using MideRel.Extensions;

using BoardKings.Game.Communication;

namespace BoardKings.GUI.Shop.Communication.ServerObjects
{
    public class ServerResponsePurchaseItem : BaseServerPlayerResourceResponse
    {
        public string ItemsBundleIdToPurchase;

        /// <summary>
        /// ResponsePurchaseItemCommand reads the first entry of this list for analytics.
        /// </summary>
        public List<PurchasedItem> ItemsPurchased;
    }

    public class StoreSettings
    {
        public byte SpecialOfferLocation { get; set; }

        public byte GemPackagesLocation { get; set; }

        public byte RollPackagesLocation { get; set; }

        public byte CoinPackagesLocation { get; set; }

        public byte BundlePackagesLocation { get; set; }
    }
}
