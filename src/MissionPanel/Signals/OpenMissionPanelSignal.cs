/*
 * Declares a parameterless StrangeIoC signal type with no members of its own.
 */
using strange.extensions.signal.impl;

	namespace BoardKings.MissionPanel.Signals
	{
		public class OpenMissionPanelSignal : Signal {}
	}
