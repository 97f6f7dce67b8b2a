/*
 * Signal passing a TransitionThrowDiceResponse and an IPromise to each listener.
 */
using BoardKings.LayoutTransition.Data;
using strange.extensions.promise.api;
using strange.extensions.signal.impl;

namespace BoardKings.Player.Signals
{
	public class TransitionMovePlayerSignal : Signal<TransitionThrowDiceResponse,IPromise> {}
}
