/*
 * Signal whose listeners receive a single int payload on dispatch.
 */
using BoardKings.Player.Base;
using strange.extensions.signal.impl;

namespace BoardKings.Player.Signals
{
	public class JailPlayerSignal : Signal<int> {}
}
