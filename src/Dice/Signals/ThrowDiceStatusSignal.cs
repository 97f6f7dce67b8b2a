/*
 * Signal broadcasting a throw dice status value.
 */
namespace BoardKings.Dice.Signals {
	public class ThrowDiceStatusSignal : strange.extensions.signal.impl.Signal<ThrowDiceStatusType> {} 
}
