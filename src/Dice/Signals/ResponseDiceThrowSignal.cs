/*
 * Signal carrying the server's response to a dice throw.
 */
using BoardKings.Dice.Communication;

namespace BoardKings.Dice.Signals {
	public class ResponseDiceThrowSignal : strange.extensions.signal.impl.Signal<ServerResponseDiceThrow> {} 
}
