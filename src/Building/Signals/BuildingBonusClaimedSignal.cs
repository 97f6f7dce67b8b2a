/*
 * Strange signal for building bonus claims, carrying one int payload.
 */
using strange.extensions.signal.impl;

namespace BoardKings.Building.Signals
{
	public class BuildingBonusClaimedSignal : Signal<int>
	{
	}
}
