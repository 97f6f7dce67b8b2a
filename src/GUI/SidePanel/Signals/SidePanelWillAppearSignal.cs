/*
 * Empty subclass of the parameterless signal, giving it a distinct type.
 */
using strange.extensions.signal.impl;

namespace BoardKings.GUI.SidePanel.Signals
{
	public class SidePanelWillAppearSignal : Signal
	{
          
	}
}
