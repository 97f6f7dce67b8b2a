/*
 * Makes the local player jump into the train while shrinking to zero scale, stops the board music
 * and moves the camera to the loop view taken from the service's last movement data. The jump and
 * the sound are fired without waiting. Only the camera move is awaited, and when it finishes the
 * retained command is released.
 */
using BoardKings.Audio.SFX;
using BoardKings.GameCamera;
using BoardKings.GameCamera.Data;
using BoardKings.Music;
using BoardKings.Music.Signals;
using BoardKings.Player;
using strange.extensions.command.impl;
using UnityEngine;

namespace BoardKings.TrainSystem.Commands
{
    public class TrainSequenceLoadPlayerToTrainCommand : Command
    {
        [Inject]
        public ISFXManager SFXManager { get; private set; }

        [Inject]
        public ITrainSystemService TrainSystemService { get; private set; }

        [Inject]
        public ILocalPlayerService LocalPlayerService { get; private set; }

        [Inject]
        public IGameCameraService GameCameraService { get; private set; }

        [Inject]
        public ChangeMusicSignal ChangeMusicSignal { get; set; }

        public override void Execute()
        {
            // Retained so that a sequence running this command waits for the camera move to
            // finish.
            Retain();

            LoadPlayerToTrain();
            StopBoardMusic();
        }

        private void OnCameraMoveComplete()
        {
            Release();
        }

        private void StopBoardMusic()
        {
            ChangeMusicSignal.Dispatch(MusicType.None, 0f);
        }

        private void StartMovingCameraToTrain()
        {
            MoveCameraData data = new MoveCameraData
            {
                WorldPosition = TrainSystemService.LastMovementData.CameraPositionLoop,
                LookAt = TrainSystemService.LastMovementData.CameraLookAtLoop,
                Immediate = false,
            };

            // Subscribed before dispatching so that a move which finishes at once still triggers
            // Release.
            GameCameraService.MoveCameraFinished.AddOnce(OnCameraMoveComplete);
            GameCameraService.MoveCameraToPosition.Dispatch(data);
        }

        private void LoadPlayerToTrain()
        {
            // The train position here and the loop camera values both come from LastMovementData,
            // so the service must already hold one before this command runs.
            PlayerJumpToPositionData data = new PlayerJumpToPositionData
            {
                ToPosition = TrainSystemService.LastMovementData.TrainPosition,
                TargetScale = Vector3.zero
            };

            LocalPlayerService.JumpToWorldPositionSignal.Dispatch(data);

            StartMovingCameraToTrain();
            SFXManager.Play("PlayerJumpIntoTrain");
        }
    }
}
