/*
 * Signal that opens the shop with the given open parameters.
 */
using strange.extensions.signal.impl;

namespace BoardKings.GUI.Shop.Communication.Signals
{
    public class OpenShopSignal : Signal<ShopOpenParameters>
    {
    }
}
