using BoardKings.LevelUp.Commands;
using BoardKings.LevelUp.Communication;
using strange.extensions.signal.impl;
using BoardKings.Utils;


namespace BoardKings.LevelUp.Signals
{
    /// <summary>
    /// Dispatched when the player selects a reward.
    /// </summary>
    public class UpgradePerkSelectedSignal : Signal<SelectUpgradePerkContext>
    {
    }
}
