using BoardKings.Building;
using BoardKings.LevelUp.Communication;
using RSG;
using strange.extensions.signal.impl;
using BoardKings.Utils;


namespace BoardKings.LevelUp.Signals
{
    /// <summary>
    /// Dispatch this to start the LevelUpCommand, which is the starting point for level upgrades.
    /// It gets completed when all animations and rewards are done.
    /// </summary>
    public class LevelUpSignal : Signal<LevelUpSignalContext>
    {
    }

    public class LevelUpSignalContext
    {
        /// <summary>
        /// Resolved when every level-up animation and reward has finished.
        /// </summary>
        public Promise CallbackPromise;
        public BuildingUpgradeRequestData UpgradeData;
        public UpgradePerkPopupData PerksData;
    }

    /// <summary>
    /// A parameterless signal dispatched ahead of level-up handling.
    /// </summary>
    public class PreLevelUpSignal : Signal
    {
    }
}
