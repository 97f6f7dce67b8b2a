/*
 * Signal without payload, dispatched once the party visuals are restored.
 */
using strange.extensions.signal.impl;

namespace BoardKings.PartyMode.Signals
{
	public class PartyEndedSignal : Signal
	{
	}
}
