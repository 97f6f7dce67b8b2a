/*
 * Shared state and signal hub for the train: settable values for whether the player is on it, its
 * transform, the station sign, last movement data and a leaderboard wait promise. Signals mark
 * departures, arrivals, loop start and end, animation with movement data, and station entry with
 * direction and speed; IsOnTrainChangedSignal carries a bool.
 */
using BoardKings.Tournament;
using RSG;
using strange.extensions.signal.impl;
using UnityEngine;

namespace BoardKings.TrainSystem
{
    public interface ITrainSystemService
    {
        IPromise LeaderboardWaitPromise { get; set; }
        bool IsOnTrain { get; set; }
        Transform TrainTransform { get; set; }
        TrainStationMinglePlayerSign TrainStationMinglePlayerSign { get; set; }
        TrainMovementData LastMovementData { get; set; }
        Signal EndTrainLoopSignal { get; }
        Signal StartSequenceDepartToLocalBoard { get; }
        Signal StartSequenceDepartToRemoteBoard { get; }
        Signal TrainReachedMidWayBackToLocalBoard { get; }
        Signal FinallyDepartTrainFromLocalBoard { get; }
        Signal<TrainDirectionType,TrainSpeedType> TrainEnterLocalBoardStation { get; }
        Signal TrainDepartedFromStationSignal { get; }
        Signal TrainArrivedToStationSignal { get; }
        Signal TrainLoopStartedSignal { get; }
        Signal TrainLoopEndedSignal { get; }
        Signal<TrainMovementData> TrainSystemAnimatingSignal { get; }
        Signal CameraMovedToDefaultAfterPlayerUnloadSignal { get; }
        Signal<bool> IsOnTrainChangedSignal { get; }
    }
}
