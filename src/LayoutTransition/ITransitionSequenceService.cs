/*
 * Extends ITransitionManager with registration of another manager and with open-box flow start and
 * end signals; UnregisterManager takes no argument.
 */
using strange.extensions.signal.impl;

namespace BoardKings.LayoutTransition
{
    public interface ITransitionSequenceService : ITransitionManager
    {
        void RegisterManager(ITransitionManager manager);
        void UnregisterManager();

        Signal OpenBoxFlowStartedSignal { get; }
        Signal OpenBoxFlowEndedSignal { get; }
    }
}
