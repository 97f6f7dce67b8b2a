/*
 * Signal carrying a single int value for a dice id change.
 */
namespace BoardKings.Dice.Signals {
	public class DiceIdChangedSignal : strange.extensions.signal.impl.Signal<int> {} 
}
