using BoardKings.Dice.Communication;
using strange.extensions.signal.impl;

namespace BoardKings.Player.Signals
{
    /// <summary>
    /// Raised when the player has finished the move on the server side.
    /// </summary>
	public class AttackMovePlayerFinishedSignal : Signal<ServerResponseAttackThrowDice>{}
}
