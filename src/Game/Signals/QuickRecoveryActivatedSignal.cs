/*
 * Strange signal carrying a BuildingUpgradeData payload, with no logic of its own.
 */
using BoardKings.Building;
using BoardKings.Game.Communication;
using BoardKings.Logs;
using BoardKings.Quests;
using strange.extensions.signal.impl;

namespace BoardKings.Game.Signals
{
    public class QuickRecoveryActivatedSignal : Signal<BuildingUpgradeData> { }
}
