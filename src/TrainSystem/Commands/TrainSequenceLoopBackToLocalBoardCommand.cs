using BoardKings.Board.Data;
using BoardKings.Board.Signals;
using BoardKings.Building;
using BoardKings.GameCamera;
using BoardKings.GameCamera.Data;
using BoardKings.Player.Signals;
using BoardKings.Utils.DelayDispatch;
using strange.extensions.command.impl;
using System.Collections.Generic;

namespace BoardKings.TrainSystem.Commands
{
    /// <summary>
    /// Returns the camera from the loop view to the local board; completion waits for a second
    /// camera move issued no sooner than MINIMUM_LOOP_DURATION seconds later.
    /// </summary>
    public class TrainSequenceLoopBackToLocalBoardCommand : Command
    {
        /// <summary>
        /// Seconds the first camera move runs before the final repositioning is dispatched.
        /// </summary>
        private const float MINIMUM_LOOP_DURATION = 0.3f;

        [Inject]
        public ITrainSystemService TrainSystemService { get; private set; }

        [Inject]
        public BoardDataLoadedSignal BoardDataLoadedSignal { get; set; }

        [Inject]
        public IGameCameraService GameCameraService { get; private set; }

        [Inject]
        public GotBackToPlayerBoardSignal GotBackToPlayerBoardSignal { get; private set; }

        [Inject]
        public BoardData ParamBoardData { get; private set; }

        [Inject]
        //used to update player visual for quest items collected, processes have already been called
        public List<BuildingUpgradeData> ParamUpdatedQuests { get; private set; }

        public override void Execute()
        {
            Retain();

            // Dispatched first so the board and quest visuals update while the camera is still
            // moving back.
            GotBackToPlayerBoardSignal.Dispatch(ParamBoardData, ParamUpdatedQuests);

            //We need to begin moving the camera back towards it's correct position
            MoveCameraData data = new MoveCameraData()
            {
                WorldPosition = TrainSystemService.LastMovementData.CameraPositionLoop,
                LookAt = TrainSystemService.LastMovementData.CameraLookAtLoop,
                Immediate = false
            };
            GameCameraService.MoveCameraToPosition.Dispatch(data);

            // To prevent the camera from jettisoning through the floor after the train dispatches,
            // we need to (at minimum) make it look like the camera reaches a particular position
            // before it's allowed to return and be positioned properly.
            DelayedDispatcher cameraWitHoldDispatcher = new DelayedDispatcher();
            // The second move starts after 0.3 seconds regardless of whether the first has
            // finished.
            cameraWitHoldDispatcher.Dispatch(FinallyPositionCameraForExitingLoop, MINIMUM_LOOP_DURATION);
        }

        private void FinallyPositionCameraForExitingLoop()
        {
            // Listener is added before the dispatch so only this final move's completion ends the
            // command.
            GameCameraService.MoveCameraFinished.AddOnce(OnCameraFinishedFinalReposition);
            MoveCameraData data = new MoveCameraData()
            {
                WorldPosition = TrainSystemService.LastMovementData.CameraPositionLoop,
                LookAt = TrainSystemService.LastMovementData.CameraLookAtLoop,
                Immediate = false
            };
            GameCameraService.MoveCameraToPosition.Dispatch(data);
        }

        private void OnCameraFinishedFinalReposition()
        {
            Release();
        }
    }
}
