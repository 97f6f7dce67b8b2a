/*
 * Holds the signals and shared references through which the train mediator and other code
 * coordinate train trips. The mediator listens to the request signals, such as depart, enter and
 * loop-end. It in turn dispatches the departed, loop-started, loop-ended, arrived and per-frame
 * animation signals. IsOnTrain raises its change signal only when the value actually changes.
 */
namespace BoardKings.TrainSystem
{
    using strange.extensions.signal.impl;

    public class TrainSystemService : ITrainSystemService
    {
        /// <summary>
        /// Backing field for IsOnTrain; write through the property so the change signal fires.
        /// </summary>
        private bool _isOnTrain;

        /// <summary>
        /// Each signal is created once and exposed through a getter-only property, so every
        /// listener and dispatcher shares the same instance for the service's lifetime.
        /// </summary>
        private readonly Signal _trainReachedMidWayBackToLocalBoard = new Signal();
        private readonly Signal<TrainDirectionType, TrainSpeedType> _trainEnterLocalBoardStation = new Signal<TrainDirectionType, TrainSpeedType>();
        private readonly Signal _finallyDepartTrainFromLocalBoard = new Signal();
        private readonly Signal _startSequenceDepartToLocalBoard = new Signal();
        private readonly Signal _startSequenceDepartToRemoteBoard = new Signal();
        private readonly Signal _endTrainLoopSignal = new Signal();
        private readonly Signal _trainDepartedFromStationSignal = new Signal();
        private readonly Signal _trainArrivedToStationSignal = new Signal();
        private readonly Signal _trainLoopStartedSignal = new Signal();
        private readonly Signal _trainLoopEndedSignal = new Signal();
        private readonly Signal<bool> _isOnTrainChanged = new Signal<bool>();
        private readonly Signal _cameraMovedToDefaultAfterPlayerUnloadSignal = new Signal();
        private readonly Signal<TrainMovementData> _trainSystemAnimatingSignal = new Signal<TrainMovementData>();

        /// <summary>
        /// Updated by the mediator on every animation frame from the view.
        /// </summary>
        public TrainMovementData LastMovementData { get; set; }
        /// <summary>
        /// Assigned by the mediator from its view when it registers.
        /// </summary>
        public TrainStationMinglePlayerSign TrainStationMinglePlayerSign { get; set; }

        public RSG.IPromise LeaderboardWaitPromise { get; set; }

        #region ITrainSystemService implementation
        public bool IsOnTrain 
        { 
            get { return _isOnTrain; }
            set
            {
                // Setting the same value again does nothing, so listeners see one dispatch per
                // real change. Setting true twice in a row dispatches once.
                if (_isOnTrain == value)
                    return;

                _isOnTrain = value;
                IsOnTrainChangedSignal.Dispatch(_isOnTrain);
            }
        }

        public UnityEngine.Transform TrainTransform {get; set; }

        public Signal TrainReachedMidWayBackToLocalBoard { get { return _trainReachedMidWayBackToLocalBoard; } }
        public Signal FinallyDepartTrainFromLocalBoard { get { return _finallyDepartTrainFromLocalBoard; } }
        public Signal<TrainDirectionType, TrainSpeedType> TrainEnterLocalBoardStation {get { return _trainEnterLocalBoardStation; }}
        public Signal StartSequenceDepartToLocalBoard { get { return _startSequenceDepartToLocalBoard; } }
        public Signal StartSequenceDepartToRemoteBoard { get { return _startSequenceDepartToRemoteBoard; } }
        public Signal EndTrainLoopSignal { get { return _endTrainLoopSignal; } }
        public Signal TrainArrivedToStationSignal { get { return _trainArrivedToStationSignal; } }
        public Signal TrainDepartedFromStationSignal { get { return _trainDepartedFromStationSignal; } }
        public Signal TrainLoopStartedSignal { get { return _trainLoopStartedSignal; } }
        public Signal TrainLoopEndedSignal { get { return _trainLoopEndedSignal; } }
        public Signal<TrainMovementData> TrainSystemAnimatingSignal { get { return _trainSystemAnimatingSignal; } }
        public Signal CameraMovedToDefaultAfterPlayerUnloadSignal { get { return _cameraMovedToDefaultAfterPlayerUnloadSignal; } }

        public Signal<bool> IsOnTrainChangedSignal { get { return _isOnTrainChanged; } }

        #endregion
    }
}
