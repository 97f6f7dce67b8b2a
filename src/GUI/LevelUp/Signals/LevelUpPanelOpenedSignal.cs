/*
 * Parameterless signal the level-up mediator dispatches when the reward panel opens.
 */
using strange.extensions.signal.impl;

namespace BoardKings.GUI.LevelUp.Signals
{
	public class LevelUpPanelOpenedSignal : Signal
	{
	}
}
