/*
 * Signal carrying the response to a transition dice throw.
 */
using BoardKings.LayoutTransition.Data;

namespace BoardKings.Dice.Signals {
	public class ResponseTransitionDiceThrowSignal : strange.extensions.signal.impl.Signal<TransitionThrowDiceResponse> {} 
}
