/*
 * StrangeIoC signal carrying one BoardData to each listener on Dispatch.
 */
using BoardKings.Board.Data;
using strange.extensions.signal.impl;

namespace BoardKings.Board.Signals
{
    public class KickOffInitializeBoardSignal : Signal<BoardData>
    {
    }
}
