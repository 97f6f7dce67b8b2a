/*
 * Payload-free StrangeIoC signal; dispatching it invokes each listener added to it.
 */
using strange.extensions.signal.impl;

namespace BoardKings.GUI.Popup.Signals
{
	public class StartNotEnoughRollsSignal : Signal
	{
	}
}
