/*
 * A strange signal with no payload; listeners get only the dispatch itself.
 */
using strange.extensions.signal.impl;

namespace BoardKings.Game.Communication.Signals
{
	public class CheckConnectivitySignal : Signal
	{
		public CheckConnectivitySignal() { }
	}
}
