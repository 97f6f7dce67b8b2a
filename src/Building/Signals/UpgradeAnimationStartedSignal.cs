/*
 * Strange signal carrying an upgrade animation type and a byte value.
 */
using strange.extensions.signal.impl;

namespace BoardKings.Building.Signals
{
	public class UpgradeAnimationStartedSignal : Signal<UpgradeAnimationType, byte>
	{
	}
}
