/*
 * Signal carrying a byte list when the dice flow ends.
 */
using System.Collections.Generic;

namespace BoardKings.Dice.Signals {
	public class DiceFlowEndedSignal : strange.extensions.signal.impl.Signal<List<byte>> {} 
}
