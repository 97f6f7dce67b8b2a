/*
 * Parameterless StrangeIoC signal; Dispatch takes no arguments and passes none.
 */
using strange.extensions.signal.impl;

namespace BoardKings.Board.Signals
{
    public class BoardDataUpdatedSignal : Signal
    {
    }
}
