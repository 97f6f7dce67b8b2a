/*
 * Strange signal for the destroy mini-game, carrying an int and a bool.
 */
using strange.extensions.signal.impl;

namespace BoardKings.Building.Signals
{
	public class PlayBuildingDestroyMiniGameSignal : Signal<int, bool>
	{
	}
}
