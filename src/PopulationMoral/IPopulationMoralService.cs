/*
 * Read-only view of the population's current moral level and an income percentage, plus a signal
 * raised on change.
 */
using strange.extensions.signal.impl;

namespace BoardKings.PopulationMoral
{
    public interface IPopulationMoralService
    {
        PopulationMoralType PopulationMoral { get; }
        float CurrentIncomePercentage { get; }
        Signal OnMoralChangedSignal { get; }
    }
}
