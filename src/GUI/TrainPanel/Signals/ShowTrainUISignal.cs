/*
 * Parameterless signal; dispatching it passes no data to its listeners.
 */
using strange.extensions.signal.impl;

namespace BoardKings.GUI.TrainPanel.Signals
{
    public class ShowTrainUISignal : Signal
    {
    }
}
