/*
 * Manages multiplier choice: Initialize takes the settings list, the current multiplier id and an
 * out-of-rolls strategy, and SetCurrentMultiplier selects one by id. Properties expose the
 * current, maximum available and next-unlock data, and signals report initialization, a newly
 * unlocked multiplier id and a change.
 */
using System.Collections.Generic;
using BoardKings.Multipliers;
using strange.extensions.signal.impl;

namespace BoardKings.Services
{
    public interface IMultiplierService
    {
        void Initialize(List<MultiplierSetting> settings, int currentMultiplierId, MultiplierOutOfRollsStrategy outOfRollsStrategy);
        void SetCurrentMultiplier(int id);

        int CurrentMultiplierId { get; }
        int NextMultiplierUnlockLevel { get; }
        bool MultipliersAvailable { get; }
        bool DidPassIntro { get; set; }
        MultiplierSetting CurrentMultiplier { get; }
        List<MultiplierSetting> MultiplierSettings { get; }
        MultiplierSetting MaxMultiplierAvailable { get; }
        MultiplierOutOfRollsStrategy OutOfRollsStrategy { get; }

        Signal ServiceInitializedSignal { get; }
        Signal<int> UnlockedNewMultiplierSignal { get; }
        Signal ChangedMultiplierSignal { get; }
    }
}
