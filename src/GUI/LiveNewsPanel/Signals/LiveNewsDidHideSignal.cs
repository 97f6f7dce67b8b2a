/*
 * Signal raised after the live news banner has finished hiding.
 */
using strange.extensions.signal.impl;

namespace BoardKings.GUI.LiveNewsPanel.Signals
{
	public class LiveNewsDidHideSignal : Signal { }
}
