/*
 * Bundles a server upgrade response with a promise for completion callbacks.
 */
using RSG;

namespace BoardKings.Building.Signals
{
	public class DependencyUpgradedSignalContext
	{
		public ServerResponseBuildingUpgrade ServerResponseBuildingUpgrade;

		public Promise CallbackPromise;
	}
}
