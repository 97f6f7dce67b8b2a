/*
 * Announces that the multiplier panel's open (true) or close (false) animation was triggered.
 */
using strange.extensions.signal.impl;

namespace BoardKings.Multipliers.Signals
{
	public class MultiplierPanelVisibilityChangingSignal : Signal<bool> { }
}
