/*
 * Signal raised when the live news banner starts hiding, before did-hide.
 */
using strange.extensions.signal.impl;

namespace BoardKings.GUI.LiveNewsPanel.Signals
{
	public class LiveNewsWillHideSignal : Signal { }
}
