/*
 * Strange signal for take-backs, pairing an int with a BasePlayer.
 */
using BoardKings.Player;
using strange.extensions.signal.impl;

namespace BoardKings.Building.Signals
{
	public class BuildingTakenBackSignal : Signal<int, BasePlayer>
	{
	}
}
