/*
 * Strange signal carrying one bool about allowing dice throws.
 */
using strange.extensions.signal.impl;

namespace BoardKings.Player.Signals
{
    public class SetDiceThrowAllowedSignal : Signal<bool>
    {

    }
}
