/*
 * Takes the player off the train and back onto the board. It finds the path tile linked to the
 * first Airport building, frees unused assets, starts the board music, publishes a TrainArrived
 * event and has the player jump onto that tile. After the jump callback, the camera resets to its
 * default position and field of view. Only then is the player flagged as off the train and the
 * command released.
 */
using BoardKings.Board;
using BoardKings.Building;
using BoardKings.GameCamera;
using BoardKings.Music;
using BoardKings.Music.Signals;
using BoardKings.Player;
using BoardKings.Services;
using BoardKings.Types;
using strange.extensions.command.impl;
using UnityEngine;

namespace BoardKings.TrainSystem.Commands
{
    public class TrainSequenceUnloadPlayerFromTrainCommand : Command
    {
        [Inject]
        public ITrainSystemService TrainSystemService { get; private set; }

        [Inject]
        public ILocalPlayerService LocalPlayerService { get; private set; }

        [Inject]
        public IGameCameraService GameCameraService { get; private set; }

        [Inject]
        public IBKEventService BKEventService { get; private set; }

        [Inject]
        public ChangeMusicSignal ChangeMusicSignal { get; set; }

        [Inject]
        public IBoardModel BoardModel { get; private set; }

        public override void Execute()
        {
            Retain();

            // Relies on the board having an Airport building, whose BuildingIndex selects the path
            // tile the player lands on.
            BuildingTileData buildingTileData = BoardModel.GetFirstBuildingByType(BuildingType.Airport);
            var pathTile = BoardModel.GetPathTileByBuildingId(buildingTileData.BuildingIndex);

            Resources.UnloadUnusedAssets();
            PlayBoardMusic();

            BKEventService.PublishEvent(BKEventType.TrainArrived);
            // The tile index is narrowed to a byte, so only indices 0 to 255 pass through
            // unchanged; for example, 300 would become 44.
            LocalPlayerService.JumpToPathTile.Dispatch((byte) pathTile.PathTileIndex, OnPlayerLeftTrain);
        }

        private void OnPlayerLeftTrain()
        {
            GameCameraService.ResetCameraToDefaultFinished.AddOnce(OnCameraMoveFinished);
            GameCameraService.ResetCameraToDefaultPositionAndFOV.Dispatch();
        }

        private void OnCameraMoveFinished()
        {
            TrainSystemService.CameraMovedToDefaultAfterPlayerUnloadSignal.Dispatch();
            TrainSystemService.IsOnTrain = false;
            Release();
        }

        private void PlayBoardMusic()
        {
            // The player's own board plays Local music, and any other board plays Mingle music.
            MusicType musicType = (MusicType) (BoardModel.IsOwnBoard ? MusicType.Local : MusicType.Mingle);
            ChangeMusicSignal.Dispatch(musicType, 0f);
        }
    }
}
