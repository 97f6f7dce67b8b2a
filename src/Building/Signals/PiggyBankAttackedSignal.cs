/*
 * Strange signal for piggy bank attacks, carrying an int and a bool.
 */
using strange.extensions.signal.impl;

namespace BoardKings.Building.Signals
{
	public class PiggyBankAttackedSignal : Signal<int, bool>
	{
	}
}
