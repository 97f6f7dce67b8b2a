/*
 * Parameterless signal that requests an attack dice throw.
 */
using BoardKings.Dice.Communication;

namespace BoardKings.Dice.Signals {
	public class RequestAttackDiceThrowSignal : strange.extensions.signal.impl.Signal {} 
}
