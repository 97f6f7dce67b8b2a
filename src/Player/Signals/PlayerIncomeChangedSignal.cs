/*
 * Parameterless signal; dispatching it calls each listener without any payload.
 */
using strange.extensions.signal.impl;

namespace BoardKings.Player.Signals
{
    public class PlayerIncomeChangedSignal : Signal {}
}
