/*
 * Requests the multiplier panel to open (true) or close (false).
 */
using strange.extensions.signal.impl;

namespace BoardKings.Multipliers.Signals
{
	public class ChangeMultiplierPanelVisibility : Signal<bool> { }
}
