/*
 * Signal with bounce data; DieMediator relays each die's ground hits through it.
 */
namespace BoardKings.Dice.Signals {
	public class DieHitGroundSignal : strange.extensions.signal.impl.Signal<DieBounceData> {} 
}
