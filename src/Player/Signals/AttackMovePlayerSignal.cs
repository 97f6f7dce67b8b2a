using BoardKings.Dice.Communication;
using strange.extensions.promise.api;
using strange.extensions.signal.impl;

namespace BoardKings.Player.Signals
{
    /// <summary>
    /// Raised when a movement to should be processed. When the player movement has been
    /// fully handled the MovePlayerFinished signal should be dispatched with the result.
    /// The controlling entity is responsible of handling the move validation.
    /// </summary>
	public class AttackMovePlayerSignal : Signal<ServerResponseAttackThrowDice,IPromise>{}
}
