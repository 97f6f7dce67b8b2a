/*
 * Signal type carrying the previous and next side panel content types.
 */
using strange.extensions.signal.impl;

namespace BoardKings.GUI.SidePanel.Signals
{
	public class SidePanelContentWillChangeSignal : Signal<SidePanelContentType, SidePanelContentType>
	{
          
	}
}
