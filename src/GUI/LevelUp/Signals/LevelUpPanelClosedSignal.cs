/*
 * Parameterless signal the level-up mediator dispatches after perk selection finishes.
 */
using strange.extensions.signal.impl;

namespace BoardKings.GUI.LevelUp.Signals
{
	public class LevelUpPanelClosedSignal : Signal
	{
		
	}
}
