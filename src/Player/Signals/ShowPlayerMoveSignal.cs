/*
 * Signal passing PlayerMoveData and an IPromise to each listener on dispatch.
 */
using strange.extensions.promise.api;
using strange.extensions.signal.impl;

namespace BoardKings.Player.Signals
{
	public class ShowPlayerMoveSignal : Signal<PlayerMoveData, IPromise>
	{
	}
}
