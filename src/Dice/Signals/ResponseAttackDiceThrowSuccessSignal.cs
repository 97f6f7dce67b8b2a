/*
 * Signal carrying the server's successful attack dice throw response.
 */
using BoardKings.Dice.Communication;

namespace BoardKings.Dice.Signals {
	public class ResponseAttackDiceThrowSuccessSignal : strange.extensions.signal.impl.Signal<ServerResponseAttackThrowDice> {} 
}
