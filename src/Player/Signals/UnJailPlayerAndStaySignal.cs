/*
 * Parameterless signal; dispatching it invokes listeners with no arguments at all.
 */
using strange.extensions.signal.impl;

namespace BoardKings.Player.Signals
{
	public class UnJailPlayerAndStaySignal : Signal {}
}
