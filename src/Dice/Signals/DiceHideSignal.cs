/*
 * Parameterless signal; DieMediator hides its die when this fires.
 */
namespace BoardKings.Dice.Signals {
	public class DiceHideSignal : strange.extensions.signal.impl.Signal {} 
}
