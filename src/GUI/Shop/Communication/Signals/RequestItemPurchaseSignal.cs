/*
 * Signal that requests buying a bundle from a given source.
 */
using BoardKings.Shop;
using strange.extensions.signal.impl;

namespace BoardKings.GUI.Shop.Communication.Signals
{
    public class RequestItemPurchaseSignal : Signal<ItemsBundle, PurchaseItemSourceType>
    {
    }
}
