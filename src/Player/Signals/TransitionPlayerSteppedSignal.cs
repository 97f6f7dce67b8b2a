/*
 * Signal handing a PlayerWorldPositionStepMoveData payload to each listener on dispatch.
 */
using strange.extensions.signal.impl;

namespace BoardKings.Player.Signals
{
	public class TransitionPlayerSteppedSignal : Signal<PlayerWorldPositionStepMoveData>
    {
   
    }
}
