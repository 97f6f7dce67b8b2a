/*
 * Parameterless StrangeIoC signal, dispatched with no payload to its listeners.
 */
using strange.extensions.signal.impl;

namespace BoardKings.Board.Signals
{
    public class BoardExpandAnimationsFinishedSignal : Signal
    {
    }
}
