/*
 * Signal without payload, dispatched just before the party popup is shown.
 */
using strange.extensions.signal.impl;

namespace BoardKings.PartyMode.Signals
{
	public class PartyAboutToStartSignal : Signal
	{
	}
}
