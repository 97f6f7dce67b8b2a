/*
 * Signal that starts the transition dice flow with its throw response.
 */
using BoardKings.LayoutTransition.Data;

namespace BoardKings.Dice.Signals {
	public class StartTransitionDiceFlowSignal : strange.extensions.signal.impl.Signal<TransitionThrowDiceResponse> {} 
}
