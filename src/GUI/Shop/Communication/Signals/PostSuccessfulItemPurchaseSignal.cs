/*
 * Success signal carrying the bundle, the purchased items, the premium currency balance and a
 * transaction ID, which is null for server purchases.
 */
using System.Collections.Generic;
using BoardKings.Shop;
using strange.extensions.signal.impl;

using BoardKings.Economy;

namespace BoardKings.GUI.Shop.Communication.Signals
{
    public class PostSuccessfulItemPurchaseSignal : Signal<ItemsBundle, List<PurchasedItem>, int, string>
    {
    }
}
