/*
 * Signal handing out the landing-data promise when a dice animation starts.
 */
using strange.extensions.promise.api;

namespace BoardKings.Dice.Signals {
	public class DiceAnimationStartedSignal : strange.extensions.signal.impl.Signal<IPromise<DiceLandData>> {} 
}
