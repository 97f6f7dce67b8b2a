/*
 * Signal carrying a byte list when an attack dice flow ends.
 */
using System.Collections.Generic;

namespace BoardKings.Dice.Signals {
	public class AttackDiceFlowEndedSignal : strange.extensions.signal.impl.Signal<List<byte>> {} 
}
