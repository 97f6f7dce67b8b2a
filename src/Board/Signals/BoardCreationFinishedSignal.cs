/*
 * Parameterless StrangeIoC signal; listeners receive no data when it is dispatched.
 */
using strange.extensions.signal.impl;

namespace BoardKings.Board.Signals
{
    public class BoardCreationFinishedSignal : Signal
    {
        
    }
}
