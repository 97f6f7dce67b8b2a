/*
 * StrangeIoC signal without parameters; listeners are called with no arguments.
 */
using strange.extensions.signal.impl;

namespace BoardKings.Board.Signals
{
    public class BoardInitializedSignal : Signal
    {
    }
}
