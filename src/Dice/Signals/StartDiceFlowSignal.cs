/*
 * Signal that starts the dice flow with a server dice throw response.
 */
using BoardKings.Dice.Communication;
using strange.extensions.mediation.api;

namespace BoardKings.Dice.Signals {
	public class StartDiceFlowSignal : strange.extensions.signal.impl.Signal<ServerResponseDiceThrow> {} 
}
