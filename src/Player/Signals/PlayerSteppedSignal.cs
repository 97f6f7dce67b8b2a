/*
 * Signal passing a PlayerStepMoveData payload to each listener on dispatch.
 */
using strange.extensions.signal.impl;

namespace BoardKings.Player.Signals
{
	public class PlayerSteppedSignal : Signal<PlayerStepMoveData>
	{
	}
}
