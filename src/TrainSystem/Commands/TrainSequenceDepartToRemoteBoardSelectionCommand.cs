/*
 * Starts the train's departure toward the remote board and keeps the command retained until the
 * train enters its loop and the leaderboard data has loaded. While it waits, each animation update
 * that is not in Move mode snaps the camera at once to that update's loop position and look-at.
 * The update listener is removed as soon as the loop starts.
 */
using BoardKings.GameCamera;
using BoardKings.GameCamera.Data;
using BoardKings.GUI.MainPanel.Signals;
using BoardKings.PartyMode;
using strange.extensions.command.impl;

namespace BoardKings.TrainSystem.Commands
{
    public class TrainSequenceDepartToRemoteBoardSelectionCommand : Command
    {
        [Inject]
        public ITrainSystemService TrainSystemService { get; private set; }

        [Inject]
        public IGameCameraService GameCameraService { get; private set; }

        public override void Execute()
        {
            Retain();

            TrainSystemService.TrainSystemAnimatingSignal.AddListener(OnTrainSystemAnimated);
            TrainSystemService.TrainLoopStartedSignal.AddOnce(OnTrainEnteredLoopMode);
            TrainSystemService.StartSequenceDepartToRemoteBoard.Dispatch();
        }

        private void OnTrainEnteredLoopMode()
        {
            TrainSystemService.TrainSystemAnimatingSignal.RemoveListener(OnTrainSystemAnimated);
            // Release waits on the friends update promise stored by
            // TrainSequenceInitiallyEnterLocalBoardCommand, so the command can stay open after the
            // loop has started.
            TrainSystemService.LeaderboardWaitPromise.Then(Release);
        }

        private void OnTrainSystemAnimated(TrainMovementData movementData)
        {
            if (movementData.TrainMode == TrainModeType.Move)
            {
                return;
            }

            MoveCameraData data = new MoveCameraData {WorldPosition = movementData.CameraPositionLoop, LookAt = movementData.CameraLookAtLoop, Immediate = true};
            GameCameraService.MoveCameraToPosition.Dispatch(data);
        }
    }
}
