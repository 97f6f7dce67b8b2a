/*
 * Parameterless signal that requests a dice throw.
 */
namespace BoardKings.Dice.Signals {
	public class RequestThrowDiceSignal : strange.extensions.signal.impl.Signal {} 
}
