/*
 * Signal with no payload, raised when the shop closes.
 */
using strange.extensions.signal.impl;

namespace BoardKings.GUI.Shop.Communication.Signals
{
    public class ShopClosedSignal : Signal
    {
    }
}
