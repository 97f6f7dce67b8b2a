/*
 * Carries a TravelToRemoteBoardData, which holds a random target and a revenge list.
 */
using strange.extensions.signal.impl;

namespace BoardKings.TrainSystem.Signals
{
    public class StartTravelToRemoteBoardTrainSequenceSignal : Signal<TravelToRemoteBoardData>
    {
    }
}
