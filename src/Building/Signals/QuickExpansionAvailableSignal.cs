/*
 * Strange signal carrying BuildingQuickExpansionData for an available quick expansion.
 */
using strange.extensions.signal.impl;

namespace BoardKings.Building.Signals
{
	public class QuickExpansionAvailableSignal : Signal<BuildingQuickExpansionData>
	{
	}
}
