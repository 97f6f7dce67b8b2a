/*
 * Signal raised when the shop disappears, carrying a bool payload.
 */
using strange.extensions.signal.impl;

namespace BoardKings.GUI.Shop.Communication.Signals
{
    public class ShopDidDisappearSignal : Signal<bool>
    {
    }
}
