/*
 * Signal handing PlayerWorldPositionMoveData and an IPromise to every listener on dispatch.
 */
using strange.extensions.promise.api;
using strange.extensions.signal.impl;

namespace BoardKings.Player.Signals
{
	public class ShowTransitionPlayerMoveSignal : Signal<PlayerWorldPositionMoveData, IPromise>
    {
        
    }
}
