/*
 * Keeps the camera on the train loop while the player selects a remote board to attack. The
 * command retains itself, moves the camera to the last loop pose, shows the selection UI after a
 * delay and snaps the camera on every loop animation update. When board creation finishes, it
 * stops following the loop, makes one final camera move and releases itself once that move reports
 * completion.
 */
using BoardKings.Board;
using BoardKings.Board.Signals;
using BoardKings.Building;
using BoardKings.GameCamera;
using BoardKings.GameCamera.Data;
using BoardKings.GUI.TrainPanel.Signals;
using BoardKings.Logs;
using BoardKings.TrainSystem.Signals;
using BoardKings.Utils.DelayDispatch;
using strange.extensions.command.impl;
using MideRel.Extensions;

namespace BoardKings.TrainSystem.Commands
{
    public class TrainSequenceBoardSelectionCommand : Command
    {
        private const int WAIT_FOR_BUILDING_AVAILABILITY_LEVEL_LOOKAHEAD = 0;
        private const float WAIT_FOR_BUILDING_AVAILABILITY_TIMEOUT = 10.0f;

        private const float DELAY_BEFORE_UI = 0.0f;
        private const float DELAY_BEFORE_ARRIVAL = 0.0f;

        #region IoC
        [Inject]
        public IBKLoggingService BKLoggingService { get; private set; }
        [Inject]
        public IBuildingResourceProvider BuildingResourceProvider { get; private set; }
        [Inject]
        public IBoardModel BoardModel { get; private set; }
        [Inject]
        public ITrainSystemService TrainSystemService { get; private set; }
        [Inject]
        public ShowTrainUISignal ShowTrainUISignal { get; private set; }
        [Inject]
        public SelectAttackTargetSignal SelectAttackTargetSignal { get; private set; }
        [Inject]
        public BoardCreationFinishedSignal BoardCreationFinishedSignal { get; set; }
        [Inject]
        public IGameCameraService GameCameraService { get; private set; }
        [Inject]
        public TravelToRemoteBoardData ParamTravelToRemoteBoardData { get; private set; }
        [Inject]
        public IDelayedDispatcher DelayedDispatched { get; private set; }
        #endregion IoC


        public override void Execute()
        {
            Retain(); // This command must not get garbage collected before the Train loop sequence has completed

            // Immediate is false here, so the camera travels to the last loop pose instead of
            // jumping there.
            MoveCameraToLoopPositionInstantly();
            // AddOnce, so only the first board creation starts the final repositioning.
            BoardCreationFinishedSignal.AddOnce(WaitForBuildingAvailability);
            DelayedDispatched.Dispatch(ShowSelectionUI, DELAY_BEFORE_UI);
            // Removed in FinallyPositionCameraForExitingLoop.
            TrainSystemService.TrainSystemAnimatingSignal.AddListener(OnLoopAnimation);
        }

        private void MoveCameraToLoopPositionInstantly()
        {
            var moveCameraData = new MoveCameraData()
            {
                Immediate = false,
                LookAt = TrainSystemService.LastMovementData.CameraLookAtLoop,
                WorldPosition = TrainSystemService.LastMovementData.CameraPositionLoop
            };

            GameCameraService.MoveCameraToPosition.Dispatch(moveCameraData);
        }

        private void WaitForBuildingAvailability()
        {
            OnRemoteBoardLoaded();
        }

        private void OnLoopAnimation(TrainMovementData movementData)
        {
            var moveCameraData = new MoveCameraData()
            {
                Immediate = true,
                LookAt = movementData.CameraLookAtLoop,
                WorldPosition = movementData.CameraPositionLoop
            };

            GameCameraService.MoveCameraToPosition.Dispatch(moveCameraData);
        }

        /// <summary>
        /// The attack target data is dispatched before the train UI is shown.
        /// </summary>
        private void ShowSelectionUI()
        {
            SelectAttackTargetSignal.Dispatch(ParamTravelToRemoteBoardData);
            ShowTrainUISignal.Dispatch();
        }

        private void OnRemoteBoardLoaded()
        {
            // Uses a new DelayedDispatcher instance, not the injected DelayedDispatched.
            var dispatchDelayer = new DelayedDispatcher();
            dispatchDelayer.Dispatch(FinallyPositionCameraForExitingLoop, DELAY_BEFORE_ARRIVAL);
        }

        private void FinallyPositionCameraForExitingLoop()
        {
            // Loop following stops first, so loop animation updates no longer move the camera
            // during the final move.
            TrainSystemService.TrainSystemAnimatingSignal.RemoveListener(OnLoopAnimation);
            // The completion handler is attached before the move is dispatched, so the finish
            // signal is not missed.
            GameCameraService.MoveCameraFinished.AddOnce(OnCameraFinishedFinalReposition);

            var moveCameraData = new MoveCameraData()
            {
                Immediate = false,
                LookAt = TrainSystemService.LastMovementData.CameraLookAtLoop,
                WorldPosition = TrainSystemService.LastMovementData.CameraPositionLoop
            };

            GameCameraService.MoveCameraToPosition.Dispatch(moveCameraData);
        }

        private void OnCameraFinishedFinalReposition()
        {
            Release();  // This command can be garbage cleaned since the Train loop sequence has completed
        }
    }
}
