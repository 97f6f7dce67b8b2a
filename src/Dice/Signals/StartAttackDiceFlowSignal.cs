/*
 * Signal that starts the attack dice flow with the server attack response.
 */
using BoardKings.Dice.Communication;

namespace BoardKings.Dice.Signals {
	public class StartAttackDiceFlowSignal : strange.extensions.signal.impl.Signal<ServerResponseAttackThrowDice> {} 
}
