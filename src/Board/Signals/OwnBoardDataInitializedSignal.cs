/*
 * StrangeIoC signal with no payload; listeners take no parameters at all.
 */
using strange.extensions.signal.impl;

namespace BoardKings.Board.Signals
{
    public class OwnBoardDataInitializedSignal : Signal
    {
    }
}
