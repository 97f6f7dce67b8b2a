/*
 * Declares a strange signal whose listeners receive an SO_LayoutConnections value.
 */
namespace BoardKings.Board.Signals
{
    using strange.extensions.signal.impl;

    public class ApplyingNewBoardSignal : Signal<SO_LayoutConnections>
    {
    }
}
