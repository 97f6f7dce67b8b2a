/*
 * Parameterless signal that requests a transition dice throw.
 */
namespace BoardKings.Dice.Signals {
	public class RequestTransitionDiceThrowSignal : strange.extensions.signal.impl.Signal {} 
}
