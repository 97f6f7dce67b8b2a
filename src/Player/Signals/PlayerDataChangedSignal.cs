/*
 * Parameterless signal; listeners are called with no payload when dispatched.
 */
using strange.extensions.signal.impl;

namespace BoardKings.Player.Signals
{
    public class PlayerDataChangedSignal : Signal {}
}
