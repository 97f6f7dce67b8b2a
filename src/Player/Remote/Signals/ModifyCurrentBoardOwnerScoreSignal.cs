/*
 * Strange signal that hands a single int payload to listeners.
 */
using strange.extensions.signal.impl;

namespace BoardKings.Player.Remote.Signals
{
    public class ModifyCurrentBoardOwnerScoreSignal : Signal<int>
    {
        
    }
}
