/*
 * StrangeIoC signal whose listeners receive a BoardData and a bool.
 */
using BoardKings.Board.Data;
using strange.extensions.signal.impl;

namespace BoardKings.Board.Signals
{
    public class BoardDataLoadedSignal : Signal<BoardData, bool>
    {
    }
}
