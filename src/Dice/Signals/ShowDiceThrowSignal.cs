/*
 * Signal with the thrown face values; DieMediator resets bounce counters when it fires.
 */
using System.Collections.Generic;

namespace BoardKings.Dice.Signals {
	public class ShowDiceThrowSignal : strange.extensions.signal.impl.Signal<IList<byte>> {}
}
