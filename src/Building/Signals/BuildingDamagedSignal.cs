/*
 * Strange signal for building damage, carrying a single int payload.
 */
using strange.extensions.signal.impl;

namespace BoardKings.Building.Signals
{
	public class BuildingDamagedSignal : Signal<int>
	{
	}
}
