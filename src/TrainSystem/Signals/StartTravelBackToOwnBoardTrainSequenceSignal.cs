/*
 * Carries a BoardData and a list of BuildingUpgradeData, the same pair
 * TrainSequenceLoopBackToLocalBoardCommand injects.
 */
using System.Collections.Generic;
using BoardKings.Board.Data;
using BoardKings.Building;
using strange.extensions.signal.impl;

namespace BoardKings.TrainSystem.Signals
{
    public class StartTravelBackToOwnBoardTrainSequenceSignal : Signal<BoardData, List<BuildingUpgradeData>>
    {
    }
}
