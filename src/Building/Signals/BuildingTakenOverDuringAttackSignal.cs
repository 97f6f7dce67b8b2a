/*
 * Strange signal for takeovers during an attack, carrying an int and a bool.
 */
using strange.extensions.signal.impl;

namespace BoardKings.Building.Signals
{
	public class BuildingTakenOverDuringAttackSignal : Signal<int, bool>
	{
	}
}
